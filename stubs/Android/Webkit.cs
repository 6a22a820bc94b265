// Stand-in for Android.Webkit: the web view fetches its page with the cookie manager's cookies and its
// user agent, and keeps the page's text and links for the Phone's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Android.Webkit
{
    public class WebSettings
    {
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 10; Phone) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Mobile Safari/537.36";
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public class WebViewClient
    {
        class Request : IWebResourceRequest
        {
            public Android.Net.Uri Url { get; set; }
        }

        [Obsolete]
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        /// <summary>
        /// Returns false without calling the obsolete string overload, so a client that overrides
        /// only that one is never asked; Android's default instead hands the request's URL on to
        /// the string overload.
        /// </summary>
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;

        internal bool Override(WebView view, string url) => ShouldOverrideUrlLoading(view, new Request { Url = Android.Net.Uri.Parse(url) });
    }

    public class JsResult
    {
        public bool Confirmed { get; private set; }
        public void Confirm() { Confirmed = true; }
    }

    public static class GeolocationPermissions
    {
        public interface ICallback
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }

    public class WebChromeClient
    {
        public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) => false;
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
    }

    public class CookieManager
    {
        public static CookieManager Instance { get; } = new CookieManager();
        readonly Dictionary<string, Dictionary<string, string>> cookies = new Dictionary<string, Dictionary<string, string>>();
        public bool AcceptCookie { get; private set; }

        static string Host(string url) => url.Contains("://") ? new Uri(url).Host : url.TrimStart('.');

        /// <summary>
        /// Only records the flag: SetCookie still stores cookies and Fetch still sends them,
        /// whereas Android stops accepting and sending cookies while it is false.
        /// </summary>
        public void SetAcceptCookie(bool accept) { AcceptCookie = accept; }

        public void RemoveAllCookie()
        {
            lock (cookies) cookies.Clear();
        }

        public void SetCookie(string url, string value)
        {
            // Keeps only the name and value before the first semicolon, filed under the URL's host
            // alone; Android also honours attributes such as Domain, Path and Expires.
            string[] pair = value.Split(';')[0].Split('=', 2);
            lock (cookies)
            {
                if (!cookies.TryGetValue(Host(url), out var jar))
                    cookies[Host(url)] = jar = new Dictionary<string, string>();
                jar[pair[0].Trim()] = pair.Length > 1 ? pair[1].Trim() : "";
            }
        }

        public string GetCookie(string url)
        {
            lock (cookies)
                return cookies.TryGetValue(Host(url), out var jar) ? string.Join("; ", jar.Select(c => c.Key + "=" + c.Value)) : null;
        }
    }

    public class WebView : Android.Views.View
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseCookies = false, AllowAutoRedirect = false });
        readonly List<string> history = new List<string>();
        int position = -1;
        WebViewClient client = new WebViewClient();

        public WebSettings Settings { get; } = new WebSettings();
        public WebChromeClient ChromeClient { get; private set; }
        public string Url => position >= 0 ? history[position] : null;
        public string PageTitle { get; private set; } = "";
        public string PageText { get; private set; } = "";
        /// <summary>The page's links, as (text, absolute URL).</summary>
        public List<(string Text, string Url)> Links { get; private set; } = new List<(string, string)>();

        public WebView(Android.Content.Context context) : base(context) { }

        /// <summary>
        /// Empty here, so nothing is cleared, whereas Android clears the WebView's resource cache.
        /// </summary>
        public void ClearCache(bool includeDiskFiles) { }
        public void SetWebViewClient(WebViewClient webViewClient) { client = webViewClient; }
        public void SetWebChromeClient(WebChromeClient chromeClient) { ChromeClient = chromeClient; }
        public bool CanGoBack() => position > 0;
        public bool CanGoForward() => position < history.Count - 1;

        public void LoadUrl(string url)
        {
            history.RemoveRange(position + 1, history.Count - position - 1);
            history.Add(url);
            position = history.Count - 1;
            Fetch(url);
        }

        public void GoBack()
        {
            if (CanGoBack())
                Fetch(history[--position]);
        }

        public void GoForward()
        {
            if (CanGoForward())
                Fetch(history[++position]);
        }

        /// <summary>A tap on a link: the client may take it over, else the view loads it.</summary>
        public void Follow(string url)
        {
            if (!client.Override(this, url))
                LoadUrl(url);
        }

        void Fetch(string url)
        {
            Phone.Current.Track(Task.Run(async () =>
            {
                string text;
                try
                {
                    for (int redirects = 0; ; redirects++)
                    {
                        var request = new HttpRequestMessage(HttpMethod.Get, url);
                        request.Headers.TryAddWithoutValidation("User-Agent", Settings.UserAgentString);
                        string cookie = CookieManager.Instance.GetCookie(url);
                        if (!string.IsNullOrEmpty(cookie))
                            request.Headers.Add("Cookie", cookie);
                        var response = await http.SendAsync(request);
                        if ((int)response.StatusCode / 100 == 3 && response.Headers.Location != null && redirects < 5)
                        {
                            url = new Uri(new Uri(url), response.Headers.Location).ToString();
                            continue;
                        }
                        text = await response.Content.ReadAsStringAsync();
                        break;
                    }
                }
                catch (Exception e)
                {
                    text = "<title>Web page not available</title>" + WebUtility.HtmlEncode(e.Message);
                }
                Phone.Current.Post(() => Show(url, text));
            }));
        }

        /// <summary>
        /// Takes title, links and text out with regular expressions; no script runs and nothing is
        /// laid out, unlike Android's WebView, which renders the page.
        /// </summary>
        void Show(string url, string html)
        {
            var title = Regex.Match(html, "<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            PageTitle = WebUtility.HtmlDecode(title.Groups[1].Value.Trim());
            Links = Regex.Matches(html, "<a [^>]*href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase)
                .Select(m => (Strip(m.Groups[2].Value), new Uri(new Uri(url), WebUtility.HtmlDecode(m.Groups[1].Value)).ToString())).ToList();
            string body = Regex.Replace(html, "<(head|script|style)[^>]*>.*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            body = Regex.Replace(body, "<(br|/p|/h\\d|/li|/tr|/div|/a)[^>]*>", "\n", RegexOptions.IgnoreCase);
            PageText = string.Join("\n", Strip(body).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
        }

        static string Strip(string html) => WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", "")).Trim();
    }
}
