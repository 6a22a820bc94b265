/*
 * Platform services that shared code reaches through one interface: dialogs, key-value and
 * keychain storage, theme colors, app identity, browser and web view cookies, biometric checks,
 * notifications, push registration, HTTP client setup, calendar saving and crash logging. Several
 * calls are asynchronous or report through callbacks rather than return values.
 */
using System;
using Xamarin.Forms;
using MainNS;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Xamarin.Helpers
{

    public interface IHandlerProvider
    {
        //Basic Dialogues
        void AlertShow(string title, string message, string button = "Ok", System.Action yesFunc = null);
        /// <summary>
        /// Both callbacks are optional and default to null, so a confirm can be requested with no
        /// action bound to either button.
        /// </summary>
        void AlertConfirm(string title, string message, string yesButton = "Yes", string noButton = "No", System.Action yesFunc = null, System.Action noFunc = null);
        //Basic Persistence
        T NativeGet<T>(string key);
        void NativeSet<T>(string key, T value);
        //Style helper functions
        Color TryGetColor(string key, Color fallback);
        string AppName();
        string AppVersion();
        string AppPlatform();
        //Complex Network and Workflows
        Task<bool> forgotLogin(string apiURL, string forgotURL);
        Task<bool> checkSessionExpired(INavigation Navigation, String content);
        void getUserAgent(Action<string> callback);
        void openBrowser(string url);
        bool isFaceIdSupported();
        bool touchIDAvailable();
        bool touchID(Action<bool> callback);
        void KeyChainSet(string key, string value);
        string KeyChainGet(string key);
        void localNotification(string msgtitle, string msgbody, int badge = -1);
        void setWebViewCookies(CookieContainer cookieJar, string apiURL);
        int getArchitecture();
        /// <summary>
        /// Takes the same CookieContainer type that setWebViewCookies receives, so one cookie jar
        /// can be passed to both HTTP requests and web views.
        /// </summary>
        HttpClient setupHttpClient(string apiurl, string useragent, CookieContainer cookieJar);
        string uniqueAppInstanceIdentifier();
        bool IsValidJson(string strInput);
        Task<bool> registerPush(string apiURL, string deviceid, string pushtoken);
        void SaveToCalendar(MainNS.eventDataModel currentEventItem);
        void closeApplication();
        void CrashLogger(Exception ex, String request);
    }
}
