/*
 * Drives the app through a scripted phone: each test feeds commands to Do, then checks the HUD and
 * dialog lines collected in Shown, the current screen text, or the requests logged in Received.
 * Two tests also touch shared state: one rewrites DataFile, and one changes the static App.APISSL
 * pin, restoring it in a finally block so later tests see the default.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Xamarin.Helpers;
using Xamarin.Helpers.Icons;
using Xunit;

namespace MainNS.Tests
{
    /// <summary>The rules, branches and error paths that the jobs rest on.</summary>
    public class RuleTests : PhoneTest
    {
        [Fact]
        public void Search_gives_its_own_message_for_blank_unmatched_and_offline_searches()
        {
            // The search text is only spaces, and it is treated the same as an empty search.
            Do("type 1  ", "tap SEARCH");
            Assert.Contains("[HUD error] Please enter a name/keyword/code to search for.", Shown);

            Do("type 1 zebra", "tap SEARCH");
            // A search that matches nothing is reported through a success HUD, not an error HUD.
            Assert.Contains("[HUD success] We could not find any organizations based on your search criteria.", Shown);

            // While offline the search fails, and the screen falls back to My Organizations.
            Do("type 1 harbor", "offline", "tap SEARCH");
            Assert.Contains("[HUD error] Please make sure you have an active internet connection.", Shown);
            Assert.Contains("=== My Organizations ===", Phone.Screen());
            Do("online");
            // Nothing is tapped again after going back online, yet the results still appear;
            // WaitFor waits for them.
            Assert.Contains("Found 1 organization", WaitFor("Found 1 organization"));
        }

        [Fact]
        public void An_organisation_with_an_empty_menu_is_not_opened()
        {
            // Pine's menu is empty, so the app stays on the search results instead of opening it.
            string screen = Open("Pine");
            Assert.Contains("[HUD error] The selected organization could not be loaded. Please try again later.", Shown);
            Assert.Contains("Found 1 organization", screen);
        }

        [Fact]
        public void The_menu_comes_from_the_cache_until_the_organisation_is_updated()
        {
            const string riverside = "orgid=e6f89c17-9e3b-44a0-a916-ee984fce96b6";
            Open("Harbor");
            // Riverside is opened twice here, but only the first visit should fetch its menu.
            Do("back", "open", "tap SEARCH", "tap Riverside", "back", "open", "tap SEARCH");
            Assert.Contains("About Us", Do("tap Riverside"));
            // Exactly one orgnav request for Riverside proves the second visit was served from the
            // cache.
            Assert.Single(Received, r => r.Contains("page=orgnav") && r.Contains(riverside));

            // Raising itemLastUpdate in the data file marks the cached menu as stale.
            File.WriteAllText(DataFile, File.ReadAllText(DataFile).Replace("\"itemLastUpdate\": \"1765000000\"", "\"itemLastUpdate\": \"1765009999\""));
            Do("back", "open", "tap SEARCH", "tap Riverside");
            // The next visit must fetch the menu again, so the total rises from one request to
            // two.
            Assert.Equal(2, Received.Count(r => r.Contains("page=orgnav") && r.Contains(riverside)));
        }

        [Fact]
        public void A_secure_push_asks_for_a_login_and_shows_after_it()
        {
            // A secure push arriving before any login shows only a login notice and holds back the
            // message itself.
            Do("push message=Dues_notice msgtitle=Office gourl=" + ApiUrl + "/pages/history gourltype=secure");
            Assert.Contains("[dialog] Notification: Please login to view a secure message. [OK]", Shown);
            Assert.DoesNotContain("[dialog] Office", Shown);

            Do("tap OK");
            Open("Harbor");
            // Logging in releases the held push, and tapping its OK button opens the gourl page.
            Login("alice", "Secret123");
            Assert.Contains("[dialog] Office: Dues notice [OK]", Shown);
            Assert.Contains("Founded by twelve shop owners", Do("tap OK"));
        }

        [Fact]
        public void Web_view_hands_appback_links_back_to_the_system()
        {
            Do("tap SEARCH", "tap Riverside", "tap About Us", "tap Back to app");
            // The appback link is passed to the system browser rather than loaded inside the web
            // view.
            Assert.Contains($"[handed to browser] {ApiUrl}/?p=mobile&page=appback", Shown);
        }

        [Fact]
        public void Icons_are_found_by_name_in_order_and_a_missing_one_is_logged()
        {
            var icon = GetIcon.ByName("calendaralt");
            Assert.Equal(("FontAwesome", "\uf073"), (icon.FontFamily, icon.IconCode));

            // An unknown name falls back to the FontIcons family with an empty code and logs the
            // name.
            icon = GetIcon.ByName("nosuchicon");
            Assert.Equal(("FontIcons", ""), (icon.FontFamily, icon.IconCode));
            Assert.Contains("Could not find icon: nosuchicon", Shown);
        }

        [Fact]
        public void The_certificate_pin_accepts_only_a_key_that_holds_it()
        {
            using var rsa = RSA.Create(2048);
            var certificate = new CertificateRequest("CN=api", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
            try
            {
                // The pin is the certificate's RSA modulus written as lowercase hex, so a matching
                // key passes even when the chain has errors.
                App.APISSL = Convert.ToHexString(rsa.ExportParameters(false).Modulus).ToLowerInvariant();
                Assert.True(Common.ValidateServerCertificate(null, certificate, null, SslPolicyErrors.RemoteCertificateChainErrors));
                App.APISSL = App.APISSLDefault;
                // The default pin does not match this new key, so the check fails even though
                // there are no policy errors.
                Assert.False(Common.ValidateServerCertificate(null, certificate, null, SslPolicyErrors.None));
                App.APISSL = "";
                Assert.False(Common.ValidateServerCertificate(null, certificate, null, SslPolicyErrors.None));
            }
            finally
            {
                App.APISSL = App.APISSLDefault;
            }
        }
    }
}
