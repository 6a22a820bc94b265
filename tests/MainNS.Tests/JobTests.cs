using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MainNS.Tests
{
    /// <summary>One test for each job of the app, through the real MainActivity on the phone stand-in.</summary>
    public class JobTests : PhoneTest
    {
        [Fact]
        public void Start_opens_on_the_search_page_with_the_built_in_code()
        {
            // No command comes first, so this is the page a fresh launch shows, and field 1 must
            // already hold the built-in code that later tests search with.
            string screen = Phone.Screen();
            Assert.Contains("=== My Organizations ===", screen);
            Assert.Contains("[1: Enter name/keyword/code: e6f89c17-9e3b-44a0-a916-ee984fce96b6]", screen);
        }

        [Fact]
        public void Search_lists_the_organisations_found()
        {
            // The keyword is typed in lower case, and the orgsearch=harbor check below shows it
            // reaches the server unchanged.
            string screen = Do("type 1 harbor", "tap SEARCH");
            Assert.Contains("Found 1 organization", screen);
            Assert.Contains("Harbor Medical Society", screen);
            Assert.Contains(Received, r => r.StartsWith("POST /?p=mobile&page=orgsearch") && r.Contains("orgsearch=harbor"));
        }

        [Fact]
        public void Opening_an_organisation_brands_the_app_and_shows_its_menu_or_its_login()
        {
            string screen = Do("tap SEARCH", "tap Riverside");
            Assert.Contains("About Us", screen);
            Assert.Equal(ApiUrl, App.APIURL);
            Assert.Equal(Xamarin.Forms.Color.FromHex("#2E6DA4"), Xamarin.Forms.Application.Current.Resources["PrimaryColor"]);

            // The second organisation, found by another keyword after back and open, asks for a
            // login instead of showing its menu.
            screen = Do("back", "open", "type 1 Medical", "tap SEARCH", "tap Harbor");
            Assert.Contains("Harbor Medical Society Member Login", screen);
        }

        [Fact]
        public void Home_menu_tiles_and_social_icons_carry_out_their_actions()
        {
            string screen = Do("tap SEARCH", "tap Riverside");
            // A tile shows either a font icon, given by its code point, or an image from a URL;
            // the social icon has no text, so it is tapped by its number, 9.
            Assert.Contains("(image icon U+F2C2) About Us", screen);
            Assert.Contains("(image https://cdn.example.org/icons/web.png) Website", screen);
            Assert.Contains("[9: (image https://cdn.example.org/icons/facebook.png)]", screen);

            Do("tap Website", "tap Call Us", "tap 9");
            // ShownOnce polls the log every 100 ms, for up to ten seconds, before the browser
            // checks; the dialer line is read from Shown at once.
            Assert.Contains("[handed to browser] https://www.riverside.example.org/", ShownOnce("riverside.example.org/"));
            Assert.Contains("[handed to dialer] tel:5551234567", Shown);
            Assert.Contains("[handed to browser] https://facebook.com/riverside.example", ShownOnce("facebook.com"));

            Assert.Contains("Founded by twelve shop owners", Do("tap More", "tap History"));
            Assert.Contains("About Riverside", Do("back", "tap About Us"));
            Assert.Contains("Riverside Business Association Member Login", Do("back", "tap Members Area"));
            Assert.Contains("Programs Desk", Do("back", "tap Programs"));
            // The first back leaves the Programs page and the second closes the app from its menu,
            // so the phone shows its own home screen.
            Do("back", "back");
            Assert.Contains("[app closed]", Shown);
            Assert.Contains("=== Home screen ===", Phone.Screen());
        }

        [Fact]
        public void Member_login_page_handles_each_outcome()
        {
            Open("Harbor");
            // Open types the name into field 1, searches and taps the match; a wrong password ends
            // in an error HUD.
            Login("alice", "wrong");
            Assert.Contains("[HUD error] Incorrect username or password. Please try again.", Shown);

            Login("bob", "Bob#2024");
            Assert.Contains("[dialog] Membership: Your membership has expired.", Shown);
            Assert.Contains("Renew your membership of Harbor Medical Society", Do("tap Yes"));

            // The reset must go as a POST to /members/forgot carrying the typed address.
            Do("back", "tap Forgot Password", "type alice@harbormed.example.org", "tap Reset Login");
            Assert.Contains("[HUD success] A new password has been sent to the email address provided.", Shown);
            Assert.Contains(Received, r => r.StartsWith("POST /members/forgot") && r.Contains("email=alice@harbormed.example.org"));
            // Leaving the reset page without sending must leave no progress HUD on screen.
            Assert.DoesNotContain("[HUD progress", Do("tap Forgot Password", "back"));

            Assert.Contains("Join Harbor Medical Society", Do("tap Join Now"));
            // A correct login replaces the page with the members menu, whose first entry is Log
            // out, and sets App.IsLoggedIn and App.username.
            Assert.Contains("[1: Log out]", Do("back", "type Username alice", "type Password Secret123", "tap Log In"));
            Assert.True(App.IsLoggedIn);
            Assert.Equal("alice", App.username);
        }

        [Fact]
        public void Members_only_menu_logs_out_to_the_login_page()
        {
            Open("Harbor");
            string screen = Login("carol", "Garden7");
            Assert.Contains("Directory", screen);
            Assert.Contains("Resources", screen);
            Assert.Contains("Ethics Committee", Do("tap Committees"));
            // Logging out returns to the login page, clears App.IsLoggedIn and calls
            // /members/logout on the server.
            Assert.Contains("Harbor Medical Society Member Login", Do("back", "tap Log out"));
            Assert.False(App.IsLoggedIn);
            Assert.Contains(Received, r => r.StartsWith("GET /members/logout"));

            Login("carol", "Garden7");
            // With the server unreachable, logging out must still reach the login page and log no
            // crash.
            ServerUnreachable();
            Assert.Contains("Harbor Medical Society Member Login", Do("tap Log out"));
            Assert.DoesNotContain("[crash]", Shown);
        }

        [Fact]
        public void Member_directory_lists_filters_searches_and_shows_members()
        {
            Open("Harbor");
            Login("alice", "Secret123");
            string screen = Do("tap Directory");
            Assert.Contains("Alice Morgan Cardiologist Harbor Heart Clinic", screen);
            Assert.Contains("Carol Diaz", screen);

            // Typing in the Search field narrows the list in place: a partial name keeps one
            // member and drops the other.
            screen = Do("type Search Car");
            Assert.Contains("Carol Diaz", screen);
            Assert.DoesNotContain("Alice Morgan", screen);
            Assert.Contains("carol@harbormed.example.org", Do("tap Carol"));
            Assert.Contains("Seaside Surgical (Dover)", Do("back", "tap Advanced Search"));

            // The working client is kept so it can be put back; with the dead client installed,
            // the directory still lists its members.
            var client = App.httpclient;
            ServerUnreachable();
            Assert.Contains("Carol Diaz", Do("back", "back", "tap Directory"));
            App.httpclient = client;
            // Logging out through the restored client ends the session on the server alone, so the
            // next Directory visit gets the expired-session error and returns to My Organizations.
            App.httpclient.GetAsync("/members/logout").Wait();
            screen = Do("back", "tap Directory");
            Assert.Contains("[HUD error] Your session has expired.", Shown);
            Assert.Contains("=== My Organizations ===", screen);
        }

        [Fact]
        public void Events_list_info_page_and_options()
        {
            Open("Harbor");
            Login("alice", "Secret123");
            Assert.Contains("Cardiology Grand Rounds", Do("tap Events"));
            Assert.Contains("Harbor Hospital Auditorium", Do("tap Cardiology"));
            Assert.Contains("Registration for Cardiology Grand Rounds", Do("tap Event Options", "tap Register for Event"));
            Do("back", "tap Event Options", "tap Share Event", "tap Event Options", "tap Save to Calendar");
            Assert.Contains($"[handed to share sheet] Cardiology Grand Rounds: {ApiUrl}/events/ev-201", Shown);

            // Single also requires exactly one calendar hand-off in the log.
            string calendar = Shown.Split('\n').Single(l => l.StartsWith("[handed to calendar]"));
            Assert.Contains("title=Cardiology Grand Rounds", calendar);
            // Takes the digits between beginTime= and the next comma; "beginTime=123,x" gives 123.
            long begin = long.Parse(calendar.Split("beginTime=")[1].Split(',')[0]);
            // The event start must reach the calendar as Unix milliseconds of a UTC moment, so any
            // shift by a local time zone fails here.
            long expected = new DateTimeOffset(2027, 1, 20, 12, 30, 0, TimeSpan.Zero).ToUnixTimeMilliseconds();
            Assert.Equal(expected, begin);

            ServerUnreachable();
            Assert.Contains("Cardiology Grand Rounds", Do("back", "back", "tap Events"));
        }

        [Fact]
        public void Eblasts_and_news_list_open_and_share()
        {
            Open("Harbor");
            Login("alice", "Secret123");
            string screen = Do("tap E-Blasts");
            Assert.Contains("Flu season protocol update December 5, 2026", screen);

            // The news tab, tapped while the e-blasts refresh, gets its own items once that is done.
            var news = (NewsViewModel)App.Navigation.NavigationStack.Last().BindingContext;
            // news is the binding context of the page on top of App.Navigation; both commands run
            // in one Invoke, so the tab tap comes right after the refresh starts. Tab 2 is news
            // and tab 1 e-blasts.
            Phone.Invoke(() => { news.LoadItemsCommand.Execute(null); news.TabTappedCommand.Execute("2"); });
            // WaitFor re-reads the screen every 100 ms, after WaitIdle, for up to ten seconds.
            screen = WaitFor("Society elects new president");
            Assert.Contains("Society elects new president", screen);
            Assert.DoesNotContain("Flu season", screen);
            Assert.Contains("Flu season", Do("tap 1"));

            Assert.Contains("Dr. Carol Diaz takes office.", Do("tap 2", "tap Society elects"));
            Do("tap Share this Information");
            Assert.Contains($"[handed to share sheet] Society elects new president: {ApiUrl}/news/n-21", Shown);

            ServerUnreachable();
            Do("back");
            // After the page is left and the server made unreachable, a reload still shows the
            // news item.
            Phone.Invoke(() => news.LoadItemsCommand.Execute(null));
            Assert.Contains("Society elects new president", WaitFor("Society elects new president"));
        }

        [Fact]
        public void In_app_browser_sends_session_and_user_agent_and_routes_links()
        {
            Open("Harbor");
            Login("alice", "Secret123");
            string screen = Do("tap Resources");
            // The Resources page shows whether a session and which user agent came with its
            // request, so these lines prove the app sent both.
            Assert.Contains("Session: yes", screen);
            Assert.Contains("BridaniaMembers/1.0", screen);

            Do("tap Public health site");
            // A link to another site goes to the system browser, a file on the API host opens in
            // the app's viewer, and < and > step back and forward.
            Assert.Contains("[handed to browser] https://www.cdc.example.gov/", Shown);
            Assert.Contains("Viewing " + ApiUrl + "/files/guidelines.pdf", Do("tap Clinical guidelines"));
            Assert.Contains("Member Resources", Do("tap <"));
            Assert.Contains("PDF viewer", Do("tap >"));
        }

        [Fact]
        public void Push_registers_the_token_and_delivers_messages_in_front_and_behind()
        {
            Do("token tok-1");
            for (int i = 0; i < 100 && !ApiServer.PushTokens.Any(t => t.EndsWith("/tok-1")); i++)
                System.Threading.Thread.Sleep(50);
            Assert.Contains(ApiServer.PushTokens, t => t.StartsWith("Android/" + Xamarin.Helpers.Common.uniqueAppInstanceIdentifier() + "/tok-1"));

            // In front, a push becomes a dialog, with the underscore shown as a space, and its OK
            // opens the page named by gourl.
            Do("push message=Doors_open msgtitle=Mixer gourl=" + ApiUrl + "/pages/history gourltype=page");
            Assert.Contains("[dialog] Mixer: Doors open [OK]", Shown);
            Assert.Contains("Founded by twelve shop owners", Do("tap OK"));

            // After home the app is behind, so pushes become notifications; the split below
            // requires the dialog to appear only after the notification is tapped.
            Do("home", "push message=Doors_open msgtitle=Mixer", "push message=Board_meeting msgtitle=Reminder gourl=" + ApiUrl + "/events/ev-102/data gourltype=event");
            Assert.Contains("[notification] Reminder: Board meeting", Shown);
            Do("tap notification: Reminder");
            Assert.Contains("[dialog] Reminder: Board meeting [OK]", Shown.Split("[notification] Reminder")[1]);
            Do("tap OK");
            Assert.Contains("Elections and budget.", WaitFor("Elections and budget."));

            // A push for another event id, ev-999, must leave no crash entry once OK is tapped.
            Do("push message=Canceled msgtitle=Gala gourl=" + ApiUrl + "/events/ev-999/data gourltype=event", "tap OK");
            Assert.DoesNotContain("[crash]", Shown);
        }

        [Fact]
        public void Gallery_shows_its_photos_in_the_photo_browser()
        {
            // The photo browser pushes its Photos page on the main thread later, hence WaitFor.
            Phone.Invoke(() => App.openGallery(ApiUrl + "/gallery/gala-2026"));
            string screen = WaitFor("=== Photos ===");
            Assert.Contains("=== Photos ===", screen);
            Assert.Contains("(image https://cdn.example.org/gala/1.jpg)", screen);
            Assert.Contains("Award ceremony", screen);
        }
    }
}
