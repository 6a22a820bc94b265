/*
 * Sets up the application shell: shared HTTP client, cookie jar, API address and
 * dependency-resolved helpers, all held in static members that other code reads directly. The
 * constructor builds the client, registers the data stores and roots navigation at a
 * NavigationPage, whose Navigation the static openURL overloads and openGallery then use. openURL
 * sends a link to the system browser, to an event screen built from fetched JSON, or to an in-app
 * browser. resetAPI restores the default address and starts a fresh cookie session, and OnResume
 * replays a pending remote notification through openURL.
 */
using MainNS.Models.Navigation;
using MainNS.Views.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Stormlion.PhotoBrowser;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Helpers;
using static Xamarin.Helpers.RemoteNotifications;
using Syncfusion.Licensing;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace MainNS
{

    public partial class App : Application
    {
        /// <summary>
        /// Captured from the root NavigationPage in the constructor; every push in openURL goes
        /// through it, so those calls need the constructor to have run first.
        /// </summary>
        public static INavigation Navigation { get; private set; }
        public static HttpClient httpclient { get; set; }
        public static string username { get; set; }
        public static string password { get; set; }
        public static string UserAgent { get; set; }

        public const bool BetaMode = false;
        public static string BaseImageUrl { get; } = "https://cdn.syncfusion.com/essential-ui-kit-for-xamarin.forms/common/uikitimages/";

        public static bool UseMockDataStore = false;
        public static bool test = false;
        public static string TestCredentials = "";

        public static bool IsLoggedIn = false;
        /// <summary>
        /// Mutable copy of the default address; resetAPI writes APIURLDefault back into it.
        /// </summary>
        public static string APIURL = APIURLDefault;
        public const string APIURLDefault = "https://www.bridania.example";
        /// <summary>
        /// Changeable copy of APISSLDefault, restored together with APIURL by resetAPI.
        /// </summary>
        public static string APISSL = APISSLDefault;
        public const string APISSLDefault = "CDDD6E1F2CB99659A1FDC65875310E07EF7E38CECEFAF7C9C3424B0A8D8779D34809226A5CDE615EC0E73FAFDDEBA931A923C6CF140F4805E8D6631BA0621F70CC7EBA04F8F143400B61F4414B4191E806155A406F5BC86307CED740A75D5026F198D022CC561E131B90DFE14F8B68E9170C0D893F836356B3CCA0B17A95D72763BC83D16C470CAF266BF589585D6B156FB68E4BE8AA6EF15BF1E55EBF047B2D8C45514F3ADC85AA35CBFD0E4F8FFDD8F76D0341D485265F07DFF37E11AC4695D2221F657C3F3DE4C2C0ACDEA4473CFE807D1005E45C14FE3F8A5522A0BDAD4275692B2A1080EB1815769AFBB44E75192FB67F99EFC0ADE63F8937A81F476943";
        public const bool SSLPinning = true;
        public const string OrgID = "YOUR_ORG_ID";

        public static string BeaconID = "F653A306-FA09-4E66-AC81-792F52741609";

        /// <summary>
        /// Passed to setupHttpClient, so the client and this jar share session cookies; resetAPI
        /// swaps in a new jar and client together.
        /// </summary>
        public static CookieContainer cookieJar = new CookieContainer();

        public static RemoteNotification remoteNotification = new RemoteNotification();
        /// <summary>
        /// Static initializers resolve these through DependencyService when the App type is first
        /// touched, before the constructor body runs.
        /// </summary>
        public static IHUDProvider HUD = DependencyService.Get<IHUDProvider>();
        public static IHandlerProvider SharedCode = DependencyService.Get<IHandlerProvider>();
        public const string GeneralError = "An error has occurred. Please try again later or contact us if you continue to experience the error.";
        public const string NotLoggedInError = "not logged in";
        public const string FontHeading = "";

        public static bool CacheImages = true;
        /// <summary>
        /// Six hours, zero minutes, zero seconds.
        /// </summary>
        public static TimeSpan CacheImageTime = new TimeSpan(6, 0, 0);

        public static UriImageSource ImageLogo = null;
        public static UriImageSource ImageLogoLogin = null;
        public static UriImageSource ImageBackground = null;
        public const string GCMSenderID = "YOUR_GCM_SENDER_ID";

        public App()
        {

            // On iOS the constructor returns here, so the license, component, client, data store
            // and MainPage setup below does not run in this constructor on that platform.
            if (Device.RuntimePlatform == Device.iOS)
                return;

            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            InitializeComponent();

            
            // Built first with the UserAgent property value; the callback below later replaces
            // that header once the platform reports its agent string.
            httpclient = SharedCode.setupHttpClient(APIURL, UserAgent, cookieJar);
            //set up correct user agent, as it takes a while for webview to respond
            SharedCode.getUserAgent((ua) =>
            {
                // Removing before adding keeps a single User-Agent value, since Add on its own
                // would append a second one.
                httpclient.DefaultRequestHeaders.Remove("User-Agent");
                httpclient.DefaultRequestHeaders.Add("User-Agent", ua);
            });

            // UseMockDataStore is false as declared, so the three real stores are the ones
            // registered.
            if (UseMockDataStore)
                DependencyService.Register<MockDataStore>();
            else
            {
                DependencyService.Register<EventDataStore>();
                DependencyService.Register<NewsDataStore>();
                DependencyService.Register<MemberDataStore>();

            }
            MainPage = new NavigationPage(new SearchOrgPage());
            Navigation = MainPage.Navigation;
        }

        public static async void openURL(string title, string url, string urltype = "", bool shownav = false)
        {
            if (urltype.IndexOf("external") != -1 || (Device.RuntimePlatform == Device.Android && Regex.IsMatch(url, "facebook|twitter|linkedin|instagram")))
            {
                SharedCode.openBrowser(url);
                return;
            }

            if (urltype.IndexOf("event") != -1)
            {

                // The download and session check run in Task.Run; any exception is logged and
                // turned into an empty string, so the code below only ever sees JSON text or "".
                var temptask = Task.Run(async () =>
                {
                    try
                    {
                        string tempjson = await App.httpclient.GetStringAsync(url);
                        if (urltype.IndexOf("secure") != -1)
                        {
                            // When the session check reports expiry, an empty string is returned
                            // and no page is opened.
                            if (await SharedCode.checkSessionExpired(Navigation, tempjson))
                                return "";
                        }
                        return tempjson;
                    }
                    catch (Exception ex)
                    {
                        SharedCode.CrashLogger(ex, url);
                        return "";
                    }
                });

                String json = await temptask;
                // Only when eventsdata exists and has values is the first element opened;
                // otherwise the event branch ends without pushing any page.
                if (SharedCode.IsValidJson(json) && JObject.Parse(json)["eventsdata"]?.HasValues == true)
                {

                    eventDataModel deepevent = (JObject.Parse(json)["eventsdata"][0]).ToObject<eventDataModel>();
                    // The page URL is rebuilt from APIURL and the event id rather than the fetched
                    // url.
                    Navigation.PushAsync(new InAppBrowser("Event Info", deepevent.eventname, APIURL + "/events/" + deepevent.eventid, true, deepevent));

                    return;
                }

            }
            else
                Navigation.PushAsync(new InAppBrowser(title, "", url, shownav));
        }

        /// <summary>
        /// Same social-link routing as above without urltype handling; setUserAgent is forwarded to
        /// InAppBrowser.
        /// </summary>
        public static void openURL(string title, string url, bool setUserAgent)
        {
            if ((Device.RuntimePlatform == Device.Android && Regex.IsMatch(url, "facebook|twitter|linkedin|instagram")))
            {
                SharedCode.openBrowser(url);
                return;
            }

            Navigation.PushAsync(new InAppBrowser(title, "", url, false, null, setUserAgent));
        }


        public static async void openGallery(String url)
        {
            // With no connection the method returns without showing anything or reporting to the
            // user.
            if (!CrossConnectivity.Current.IsConnected)
                return;

            try
            {
                var response = await App.httpclient.GetAsync(url);

                //All the photos
                JObject items = JObject.Parse(await response.Content.ReadAsStringAsync());
                // The whole response body is mapped to galleryDataModel; its photos list feeds
                // both the browser and the share action.
                galleryDataModel gallery = items.ToObject<galleryDataModel>();
                List<Photo> photoList = gallery.photos;

                var photoBrowser = new PhotoBrowser()
                {
                    Photos = photoList,
                    ActionButtonPressed = (index) =>
                    {
                        // The pressed index selects the photo whose URL is shared as text.
                        var request = new ShareTextRequest()
                        {
                            Uri = photoList[index].URL,
                            Title = "Share Photo"
                        };
                        Share.RequestAsync(request);
                    },
                    BackgroundColor = Color.Black,
                    DidDisplayPhoto = (index) =>
                    {
                    },
                    Android_ContainerPaddingPx = 20,
                    iOS_ZoomPhotosToFill = false,
                    EnableGrid = true
                };

                photoBrowser.Show();
            }
            catch (Exception ex)
            {
                // Request, parse and mapping failures all end here and are only logged with the
                // url.
                SharedCode.CrashLogger(ex, url);
            }
        }

        public static void resetAPI()
        {
            App.APIURL = APIURLDefault;
            App.APISSL = APISSLDefault;
            // A new jar drops cookies from the previous session; the client is rebuilt so it uses
            // this jar and the restored APIURL.
            App.cookieJar = new CookieContainer();
            httpclient = SharedCode.setupHttpClient(APIURL, UserAgent, App.cookieJar);
        }

        protected override void OnStart()
        {
            AppCenter.Start(AppCenterSecret,
                  typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            // Handle when your app resumes

            base.OnResume();

            // Pending notifications whose gourltype contains "secure" are not replayed on resume.
            if (App.remoteNotification.gourltype.IndexOf("secure") == -1)
                RemoteNotifications.HandleNotification(Application.Current.MainPage, ref App.remoteNotification, openURL);
        }

        public static OrgListModel orgInfo;
        public static List<NavModel> orgNav;
        public static List<NavModel> orgNavSocial;
        public const string PackageName = "com.bridania.lanmeto";

        public static string settingsPrefix()
        {
            // With OrgID empty, settings keys are scoped per organisation, e.g. ItemID 42 gives
            // "42-", and orgInfo must already be set. With OrgID non-empty as declared, the prefix
            // is "".
            if (String.IsNullOrEmpty(OrgID) )
            {
                return orgInfo.ItemID + "-";
            }
            else
                return "";
        }

        /// <summary>
        /// Passed to AppCenter.Start in OnStart as one string with a platform-keyed entry each for
        /// iOS and Android.
        /// </summary>
        public const string AppCenterSecret = "ios=YOUR_IOS_APPCENTER_SECRET;" +
                  "android=YOUR_ANDROID_APPCENTER_SECRET";
    }
}
