// Stand-in for the organisations' web API: an ASP.NET Core minimal API on 127.0.0.1 whose answers it
// computes from data.json (read at each request, so a changed file changes the answers). Sessions are
// cookies. Run it alone with: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class ApiServer
{
    public static void Main(string[] args)
    {
        var app = Start(args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5080",
            args.SkipWhile(a => a != "--data").Skip(1).FirstOrDefault());
        Console.WriteLine($"API stand-in listening on {app.Urls.First()}");
        app.WaitForShutdown();
    }

    /// <summary>Every request the server answered, as "METHOD path?query form".</summary>
    public static ConcurrentQueue<string> Received { get; } = new ConcurrentQueue<string>();
    /// <summary>Push tokens registered, as "platform/device id/token".</summary>
    public static ConcurrentBag<string> PushTokens { get; } = new ConcurrentBag<string>();

    static readonly ConcurrentDictionary<string, (string Org, string Member)> sessions = new ConcurrentDictionary<string, (string, string)>();

    /// <summary>Starts the server on url (port 0 takes a free port) and returns it running.</summary>
    public static WebApplication Start(string url, string dataFile = null)
    {
        dataFile ??= typeof(ApiServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "DataFile").Value;
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        var app = builder.Build();
        dataPath = dataFile;

        app.Use(async (context, next) =>
        {
            var form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : null;
            Received.Enqueue($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} " +
                string.Join("&", form?.Select(f => $"{f.Key}={f.Value}") ?? new string[0]));
            await next();
        });

        app.MapPost("/", async (HttpContext context) =>
        {
            var data = Data();
            var form = await context.Request.ReadFormAsync();
            switch ((string)context.Request.Query["page"])
            {
                case "orgsearch":
                    string text = form["orgsearch"].ToString().Trim();
                    var words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    var found = data["orgs"].AsArray().Where(o => (string)o["itemID"] == text || words.Any(w =>
                        ((string)o["itemName"] + " " + (string)o["itemDescription"]).Contains(w, StringComparison.OrdinalIgnoreCase)))
                        .Select(o => { var org = o.DeepClone(); org["itemDomain"] = Origin(context); return org; });
                    return Json(new JsonObject { ["orgList"] = new JsonArray(found.ToArray()) });
                case "orgnav":
                    var site = data["sites"][form["orgid"].ToString()];
                    return Json(new JsonObject { ["orgNav"] = site?["orgNav"]?.DeepClone() ?? new JsonArray(), ["orgSocial"] = site?["orgSocial"]?.DeepClone() ?? new JsonArray() });
                case "push":
                    PushTokens.Add(form["pushtoken"]);
                    return Json(new JsonObject { ["response"] = "OK" });
            }
            return Results.NotFound();
        });

        app.MapPost("/members/login", async (HttpContext context) =>
        {
            var form = await context.Request.ReadFormAsync();
            var member = Members(Data(), form["orgid"]).FirstOrDefault(m => (string)m["username"] == form["username"] && (string)m["password"] == form["password"]);
            if (member == null)
                return LoginPage();
            if ((bool?)member["expired"] == true)
                return Page("Membership expired", "<!-- memberexpired:yes -->Your membership has expired.");
            string session = Guid.NewGuid().ToString("N");
            sessions[session] = (form["orgid"], (string)member["memberid"]);
            context.Response.Cookies.Append("session", session, new CookieOptions { Path = "/", HttpOnly = true });
            return Page("Welcome", $"<!-- loggedin:yes -->Welcome, {Html(member["firstname"])} {Html(member["lastname"])}.");
        });

        app.MapGet("/members/logout", (HttpContext context) =>
        {
            sessions.TryRemove(context.Request.Cookies["session"] ?? "", out _);
            context.Response.Cookies.Delete("session");
            return Page("Logged out", "You have been logged out.");
        });

        app.MapPost("/members/forgot", async (HttpContext context) =>
        {
            var form = await context.Request.ReadFormAsync();
            bool known = Data()["sites"].AsObject().Any(s => Members(Data(), s.Key).Any(m => string.Equals((string)m["email"], form["email"], StringComparison.OrdinalIgnoreCase)));
            return known ? Page("Password reset", "We have sent a new password to your email address.") : Page("Password reset", "We could not find that email address.");
        });

        app.MapGet("/members/renew", (string org) => Page("Renew Membership", $"Renew your membership of {Html(OrgName(Data(), org))}.<br>Annual dues: $120"));
        app.MapGet("/members/join", (string org) => Page("Join", $"Join {Html(OrgName(Data(), org))}.<br>Fill in the application form."));

        app.MapPost("/members/list", async (HttpContext context) =>
        {
            string org = Session(context).Org;
            if (org == null)
                return LoginPage();
            string filter = (await context.Request.ReadFormAsync())["filter"].ToString().Trim('%');
            var list = Members(Data(), org).Where(m => ((string)m["firstname"] + " " + (string)m["lastname"]).Contains(filter, StringComparison.OrdinalIgnoreCase))
                .Select(m => { var copy = m.DeepClone().AsObject(); copy.Remove("username"); copy.Remove("password"); copy.Remove("expired"); return (JsonNode)copy; });
            return Json(new JsonObject { ["memberdata"] = new JsonArray(list.ToArray()) });
        });

        app.MapGet("/members/search", (HttpContext context) => Session(context).Org == null ? LoginPage()
            : Page("Advanced Search", "Search the directory by name, business or city.<br>" +
                string.Join("<br>", Members(Data(), Session(context).Org).Select(m => $"<a href=\"/members/{m["memberid"]}\">{Html(m["business"])} ({Html(m["business_city"])})</a>"))));

        app.MapGet("/members/{memberid}", (HttpContext context, string memberid) =>
        {
            var member = Session(context).Org == null ? null : Members(Data(), Session(context).Org).FirstOrDefault(m => (string)m["memberid"] == memberid);
            return member == null ? LoginPage() : Page($"{member["firstname"]} {member["lastname"]}",
                $"{Html(member["firstname"])} {Html(member["lastname"])}<br>{Html(member["title"])}<br>{Html(member["business"])}<br>{Html(member["email"])}<br>{Html(member["work_phone"])}");
        });

        app.MapGet("/events/list", (HttpContext context, string org) => Allowed(context, org) ? Json(new JsonObject { ["eventsdata"] = new JsonArray(Items(Data(), org, "events").ToArray()) }) : LoginPage());
        app.MapGet("/events/{eventid}/data", (string eventid) => Json(new JsonObject { ["eventsdata"] = new JsonArray(Find(Data(), "events", "eventid", eventid).Take(1).ToArray()) }));
        app.MapGet("/events/{eventid}", (string eventid) => Find(Data(), "events", "eventid", eventid).FirstOrDefault() is JsonNode e
            ? Page((string)e["eventname"], $"{Html(e["eventname"])}<br>{Html(e["datestart"])} - {Html(e["dateend"])} ({Html(e["timezone"])})<br>{Html(e["location"])}<br>{Html(e["shortdescription"])}")
            : Results.NotFound());
        app.MapGet("/events/{eventid}/register", (string eventid) => Find(Data(), "events", "eventid", eventid).FirstOrDefault() is JsonNode e
            ? Page("Register for Event", $"Registration for {Html(e["eventname"])}<br>Seats left: 20") : Results.NotFound());

        app.MapGet("/news/eblasts", (HttpContext context, string org, string filter) => Allowed(context, org) ? Json(new JsonObject
            { ["newsdata"] = new JsonArray(Items(Data(), org, "eblasts").Where(n => ((string)n["title"]).Contains(filter ?? "", StringComparison.OrdinalIgnoreCase)).ToArray()) }) : LoginPage());
        app.MapGet("/news/articles", (HttpContext context, string org) => Allowed(context, org) ? Json(new JsonObject { ["newsdata"] = new JsonArray(Items(Data(), org, "news").ToArray()) }) : LoginPage());
        app.MapGet("/news/{articleid}", (string articleid) => (Find(Data(), "eblasts", "articleid", articleid).Concat(Find(Data(), "news", "articleid", articleid))).FirstOrDefault() is JsonNode n
            ? Page((string)n["title"], $"{Html(n["title"])}<br>{Html(n["publishdate"])}<br>{Html(n["shortdescription"])}") : Results.NotFound());

        app.MapGet("/gallery/{id}", (string id) => Data()["galleries"]?[id] is JsonNode g ? Json(g.DeepClone()) : Results.NotFound());

        app.MapGet("/pages/{pageid}", (HttpContext context, string pageid) => Data()["pages"]?[pageid] is JsonNode p
            ? Page((string)p["title"], (string)p["body"] + $"<br>Browser: {Html(context.Request.Headers.UserAgent.ToString())}<br>Session: {(Session(context).Org == null ? "none" : "yes")}")
            : Results.NotFound());
        // Only echoes the file name as text, whereas the PDF.js viewer page loads and renders the
        // PDF named by its file parameter.
        app.MapGet("/universal/scripts/pdfjs/1.9.426/viewer.html", (string file) => Page("PDF viewer", $"Viewing {Html(file)}"));

        app.StartAsync().Wait();
        return app;
    }

    static string Origin(HttpContext context) => $"{context.Request.Scheme}://{context.Request.Host}";
    static string Html(object value) => WebUtility.HtmlEncode(value?.ToString() ?? "");
    static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");
    static IResult Page(string title, string body) => Results.Content($"<html><head><title>{Html(title)}</title></head><body>{body}</body></html>", "text/html");
    static IResult LoginPage() => Page("Member Login", "Sorry, please enter your username and password.");

    static (string Org, string Member) Session(HttpContext context) =>
        sessions.TryGetValue(context.Request.Cookies["session"] ?? "", out var session) ? session : (null, null);

    static IEnumerable<JsonNode> Members(JsonObject data, string org) => Items(data, org, "members");
    static IEnumerable<JsonNode> Items(JsonObject data, string org, string kind) => (data["sites"][org ?? ""]?[kind]?.AsArray() ?? new JsonArray()).Select(n => n.DeepClone());
    static IEnumerable<JsonNode> Find(JsonObject data, string kind, string key, string id) =>
        data["sites"].AsObject().SelectMany(s => Items(data, s.Key, kind)).Where(i => (string)i[key] == id);
    static JsonNode Org(JsonObject data, string org) => data["orgs"].AsArray().FirstOrDefault(o => (string)o["itemID"] == org);
    static string OrgName(JsonObject data, string org) => (string)Org(data, org)?["itemName"];

    /// <summary>A restricted organisation's content answers only within one of its sessions.</summary>
    static bool Allowed(HttpContext context, string org) =>
        (string)Org(Data(), org)?["itemAccess"]?["access"] != "restricted" || Session(context).Org == org;

    static string dataPath;
    static JsonObject Data() => JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();
}
