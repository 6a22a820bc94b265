/*
 * Android implementations behind HandlerProvider: app metadata, HUD-driven password recovery and
 * session-expiry checks, secure and preference storage, calendar times, fingerprint checks,
 * browser, notifications and HTTP set-up. Most helpers read Settings.AppContext, so Settings.Init
 * must run first, as MainActivity.OnCreate does. ValidateServerCertificate guards both the
 * RestSharp requests and the HttpClient from setupHttpClient. That client's cookie container is
 * the kind setWebViewCookies copies into a WebView. webViewClient keeps WebViews on the API site
 * and routes PDFs to a viewer page there, while ChromeClient turns page alerts into native ones.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.Content;
using Android.Content.PM;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using RestSharp;
using Xamarin.Forms;

namespace Xamarin.Helpers
{
    public static partial class Common
    {

        /// <summary>
        /// Looks the key up in the application resources; a missing key, or a value that is not a
        /// Forms Color, yields fallback. A found Forms Color converts implicitly to
        /// System.Drawing.Color.
        /// </summary>
        public static System.Drawing.Color TryGetColor(string key, System.Drawing.Color fallback)
        {
            Application.Current.Resources.TryGetValue(key, out object foundColor);
            return foundColor as Color? ?? fallback;
        }

        /// <summary>
        /// These need Settings.Init to have run; AppVersion returns the manifest's versionName.
        /// </summary>
        public static string AppBundleId() { return Settings.AppContext.PackageName; }
        public static string AppName() { return Settings.AppContext.ApplicationInfo.LoadLabel(Settings.AppContext.PackageManager); }
        public static string AppVersion() { return Settings.AppContext.PackageManager.GetPackageInfo(Settings.AppContext.PackageName, 0).VersionName; }
        public static string AppPlatform() { return "Android"; }

        public static async System.Threading.Tasks.Task<bool> forgotLogin(string apiURL, string forgotURL = "/recover-password/type/user")
        {
            // A busy HUD with a clear mask stays up behind the prompt. It is later replaced by the
            // success or error HUD, or dismissed on cancel.
            AndroidHUD.AndHUD.Shared.Show(Settings.AppContext, null, -1, AndroidHUD.MaskType.Clear);

            // The cast requires Settings.AppContext to be an Activity, as MainActivity passes
            // itself to Settings.Init.
            Alert.UIThread = (global::Android.App.Activity)Settings.AppContext;
            string forgotEmailAddress = await Alert.Input("Forgot Login", "Please enter your email address", "Reset Login", "Cancel", global::Android.Text.InputTypes.TextVariationEmailAddress, "");
            // An answer of "CANCELLED" is treated as a cancel: the HUD goes and false is returned.
            if (forgotEmailAddress == "CANCELLED")
            {
                AndroidHUD.AndHUD.Shared.Dismiss(Settings.AppContext);
                return false;
            }

            try
            {
                RestClientOptions restClientOptions = new RestClientOptions(apiURL);
                // Appends the app name without spaces and the version to RestSharp's default
                // agent; name "My App" with version "1.2" adds " MyApp/1.2".
                restClientOptions.UserAgent = string.Format("{0} {1}/{2}", restClientOptions.UserAgent, AppName().Replace(" ", ""), AppVersion());
                restClientOptions.RemoteCertificateValidationCallback += ValidateServerCertificate;
                RestClient restClient = new RestClient(restClientOptions);

                RestRequest restRequest = new RestRequest(forgotURL, Method.Post);
                restRequest.AddParameter("email", forgotEmailAddress);
                RestResponse restResponse = await restClient.ExecuteAsync(restRequest);

                // Success is judged only by the phrase "a new password" in the response body. Any
                // other body is reported as an unknown address, and a null body throws into the
                // catch below.
                if (restResponse.Content.IndexOf("a new password") != -1)
                {
                    AndroidHUD.AndHUD.Shared.ShowSuccess(Settings.AppContext, "A new password has been sent to the email address provided.", AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(3), null, null);
                }
                else
                {
                    AndroidHUD.AndHUD.Shared.ShowError(Settings.AppContext, "We could not locate an account with the email address provided.", AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(3), null, null);
                }
            }
            catch (Exception ex)
            {
                CrashLogger(ex, forgotURL);
                AndroidHUD.AndHUD.Shared.ShowError(Settings.AppContext, "An error occurred while trying to reset your login. Please contact us if you continue to receive this message.", AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(3), null, null);
            }
            // True whenever the request was attempted, whatever its outcome; false only on cancel.
            return true;
        }

        public static async System.Threading.Tasks.Task<bool> checkSessionExpired(INavigation Navigation, string content)
        {
            // The page content is scanned case-insensitively for the login prompt text, which
            // marks a login page served in place of the requested content.
            if (content.IndexOf("please enter your username and password", StringComparison.OrdinalIgnoreCase) != -1)
            {
                AndroidHUD.AndHUD.Shared.ShowError(Settings.AppContext, "Your session has expired.", AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(3), null, null);
                // Navigation is queued on the main thread and not awaited, so true returns before
                // the pop to the root page finishes.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => { await Navigation.PopToRootAsync(true); });
                return true;
            }
            return false;
        }

        public static void KeyChainSet(string key, string value)
        {
            // SecureStorage is async. Running it on a pool thread and waiting makes this call
            // block until the value is stored, without resuming on the caller's context.
            System.Threading.Tasks.Task.Run(() => Xamarin.Essentials.SecureStorage.SetAsync(key, value)).Wait();
        }

        public static string KeyChainGet(string key)
        {
            // Blocks the same way; an absent key gives null.
            return System.Threading.Tasks.Task.Run(() => { return Xamarin.Essentials.SecureStorage.GetAsync(key); }).Result;
        }

        public static long GetDateTimeMS(string timezone, int yr, int month, int day, int hr, int min)
        {
            // Starts from the current moment in the given zone, then overwrites every field down
            // to the millisecond so only the arguments count. An unknown zone id falls back to
            // GMT, as java.util.TimeZone does.
            Java.Util.TimeZone timeZone = Java.Util.TimeZone.GetTimeZone(timezone);
            Java.Util.Calendar calendar = Java.Util.Calendar.GetInstance(timeZone);
            calendar.Set(Java.Util.CalendarField.DayOfMonth, day);
            calendar.Set(Java.Util.CalendarField.HourOfDay, hr);
            calendar.Set(Java.Util.CalendarField.Minute, min);
            // Calendar months count from 0, so month 3 (March) is stored as 2.
            calendar.Set(Java.Util.CalendarField.Month, (month - 1));
            calendar.Set(Java.Util.CalendarField.Year, yr);
            calendar.Set(Java.Util.CalendarField.Second, 0);
            calendar.Set(Java.Util.CalendarField.Millisecond, 0);
            return calendar.TimeInMillis;
        }

        public static bool isFaceIdSupported()
        {
            return false;
        }

        public static bool touchIDAvailable()
        {
            Context context = Settings.AppContext;
            AndroidX.Core.Hardware.Fingerprint.FingerprintManagerCompat fingerprintManager = AndroidX.Core.Hardware.Fingerprint.FingerprintManagerCompat.From(context);

            // Checks run in order: hardware, secure screen lock, enrolled fingerprints, then the
            // fingerprint permission. Only the lock and enrolment failures show a HUD message;
            // missing hardware or permission return false silently.
            if (fingerprintManager.IsHardwareDetected)
            {
                var keyguardManager = (global::Android.App.KeyguardManager)context.GetSystemService(global::Android.Content.Context.KeyguardService);
                if (!keyguardManager.IsKeyguardSecure)
                {
                    AndroidHUD.AndHUD.Shared.ShowError(context, "Please enable screen lock on your device before trying to use Touch ID.", AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(3), null, null);
                    return false;
                }

                if (!fingerprintManager.HasEnrolledFingerprints)
                {
                    AndroidHUD.AndHUD.Shared.ShowError(context, "Please enroll at least 1 fingerprint first before trying to use Touch ID.", AndroidHUD.MaskType.Black, TimeSpan.FromSeconds(3), null, null);
                    return false;
                }

                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(context, global::Android.Manifest.Permission.UseFingerprint) == Permission.Granted)
                    return true;
                return false;
            }
            return false;
        }

        public static bool touchID(Action<bool> callback)
        {
            return false;
        }

        public static void getUserAgent(Action<string> callback)
        {
            // A throwaway WebView, made only to read the platform's default user agent; Android
            // requires this on the UI thread.
            global::Android.Webkit.WebView webView = new global::Android.Webkit.WebView(Settings.AppContext);
            webView.ClearCache(true);
            webView.SetWebViewClient(new webViewClient());
            // Stored in App.UserAgent, which CustomWebViewRenderer applies when SetUserAgent is
            // set, and passed to callback synchronously. A default "Mozilla/5.0 (...)" with name
            // "My App" and version "1.2" becomes "Mozilla/5.0 (...) MyApp/1.2".
            MainNS.App.UserAgent = string.Format("{0} {1}/{2}", webView.Settings.UserAgentString, AppName().Replace(" ", ""), AppVersion());
            webView = null;
            callback(MainNS.App.UserAgent);
        }

        public static void setWebViewCookies(System.Net.CookieContainer cookieJar, string apiURL)
        {
            var cookieManager = global::Android.Webkit.CookieManager.Instance;
            cookieManager.SetAcceptCookie(true);
            // Existing WebView cookies are dropped first, so cookies from an earlier session do
            // not sit alongside the jar's.
            cookieManager.RemoveAllCookie();

            // Only cookies the jar would send to apiURL are copied, each as a bare name=value
            // under its domain; path, expiry and secure flags are not carried over.
            foreach (System.Net.Cookie cookie in cookieJar.GetCookies(new Uri(apiURL)))
                cookieManager.SetCookie(cookie.Domain, string.Format("{0}={1}", cookie.Name, cookie.Value));
        }

        public static void openBrowser(string url)
        {
            // Fire-and-forget: the browser is opened from a pool thread and this returns at once.
            System.Threading.Tasks.Task.Run(() =>
            {
                // SystemPreferred uses an in-app browser tab where available. It is tinted from
                // the PrimaryColor and PrimaryTextColor resources, or white and black when they
                // are absent.
                Xamarin.Essentials.Browser.OpenAsync(url, new Xamarin.Essentials.BrowserLaunchOptions
                {
                    LaunchMode = Xamarin.Essentials.BrowserLaunchMode.SystemPreferred,
                    TitleMode = Xamarin.Essentials.BrowserTitleMode.Show,
                    PreferredToolbarColor = TryGetColor("PrimaryColor", System.Drawing.Color.White),
                    PreferredControlColor = TryGetColor("PrimaryTextColor", System.Drawing.Color.Black),
                });
            });
        }

        public static void localNotification(string msgtitle, string msgbody, int badge = -1)
        {
            // Tapping opens MainActivity with msgtitle and message as extras, which reach
            // Messaging through OnCreate or OnNewIntent.
            Intent resultIntent = new Intent(Settings.AppContext, typeof(MainNS.Droid.MainActivity));
            resultIntent.PutExtra("msgtitle", msgtitle);
            resultIntent.PutExtra("message", msgbody);

            // Request code 0 with UpdateCurrent means one shared PendingIntent whose extras the
            // latest call overwrites; OneShot lets it fire once.
            global::Android.App.PendingIntent pendingIntent = global::Android.App.PendingIntent.GetActivity(Settings.AppContext, 0, resultIntent, global::Android.App.PendingIntentFlags.OneShot | global::Android.App.PendingIntentFlags.UpdateCurrent);

            // Posted to the "location_notification" channel, which must exist on Android versions
            // with notification channels for anything to show.
            AndroidX.Core.App.NotificationCompat.Builder builder = new AndroidX.Core.App.NotificationCompat.Builder(Settings.AppContext, "location_notification")
                .SetContentIntent(pendingIntent)
                .SetContentTitle(msgtitle)
                .SetContentText(msgbody)
                .SetSmallIcon(MainNS.Droid.Resource.Drawable.icon)
                .SetAutoCancel(true)
                .SetDefaults((int)global::Android.App.NotificationDefaults.Sound);
            global::Android.App.Notification notification = builder.Build();

            global::Android.App.NotificationManager manager = Settings.AppContext.GetSystemService(Context.NotificationService) as global::Android.App.NotificationManager;
            // Id 0 each time, so a new notification replaces the previous one.
            manager.Notify(0, notification);
        }

        public static bool isApplicationInTheBackground()
        {
            global::Android.App.ActivityManager.RunningAppProcessInfo myProcess = new global::Android.App.ActivityManager.RunningAppProcessInfo();
            global::Android.App.ActivityManager.GetMyMemoryState(myProcess);
            // Any importance other than Foreground, such as Visible or Service, counts as
            // background.
            bool isInBackground = myProcess.Importance != global::Android.App.Importance.Foreground;
            return isInBackground;
        }

        private static bool IsApiUrl(string url)
        {
            // A URL belongs to the API site when it starts with App.APIURL and continues, if at
            // all, at a path, query or fragment boundary. An empty APIURL makes every URL count.
            string baseUrl = MainNS.App.APIURL;
            if (string.IsNullOrEmpty(baseUrl))
                return true;
            if (url == null || !url.StartsWith(baseUrl, StringComparison.Ordinal))
                return false;
            if (url.Length == baseUrl.Length || baseUrl.EndsWith("/"))
                return true;
            char next = url[baseUrl.Length];
            return next == '/' || next == '?' || next == '#';
        }

        private static bool IsApiOrigin(string origin)
        {
            // Compares a page origin with the scheme, host and port of App.APIURL. An empty origin
            // or an unparsable APIURL matches nothing.
            if (string.IsNullOrEmpty(origin) || !Uri.TryCreate(MainNS.App.APIURL, UriKind.Absolute, out Uri apiUri))
                return false;
            return string.Equals(origin.TrimEnd('/'), apiUri.GetLeftPart(UriPartial.Authority), StringComparison.OrdinalIgnoreCase);
        }

        public static int getArchitecture()
        {
            switch (IntPtr.Size)
            {
                case 4:
                    return 32;
                case 8:
                    return 64;
                default:
                    throw new Exception("Unknown architecture.");
            }
        }

        /// <summary>
        /// Keeps navigation in the WebView for API pages and hands other links to the system. The
        /// two overrides apply the same rules, one per Android callback signature, and must change
        /// together.
        /// </summary>
        public class webViewClient : global::Android.Webkit.WebViewClient
        {
            [Obsolete]
            public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, string url)
            {
                // Links off the API site, or any link containing page=appback, go out through an
                // ACTION_VIEW intent; returning true stops the WebView loading them itself.
                if (IsApiUrl(url) == false || url.IndexOf("page=appback", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    Intent openURL = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url));
                    Settings.AppContext.StartActivity(openURL);
                    return true;
                }

                // A URL ending in .pdf, with nothing after it, is wrapped in the viewer. The
                // viewer URL also ends in ".pdf", because UrlEncode leaves dots alone, so the
                // "pdfjs" test is what stops it being wrapped again.
                if (System.Text.RegularExpressions.Regex.IsMatch(url, "\\.pdf$") && url.IndexOf("pdfjs", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    view.LoadUrl($"{MainNS.App.APIURL}{@"/universal/scripts/pdfjs/1.9.426/viewer.html?file="}{System.Net.WebUtility.UrlEncode(url)}");
                    return true;
                }

                return base.ShouldOverrideUrlLoading(view, url);
            }

            public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request)
            {
                if (IsApiUrl(request.Url.ToString()) == false || request.Url.ToString().IndexOf("page=appback", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    Intent openURL = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(request.Url.ToString()));
                    Settings.AppContext.StartActivity(openURL);
                    return true;
                }

                if (System.Text.RegularExpressions.Regex.IsMatch(request.Url.ToString(), "\\.pdf$") && request.Url.ToString().IndexOf("pdfjs", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    view.LoadUrl($"{MainNS.App.APIURL}{@"/universal/scripts/pdfjs/1.9.426/viewer.html?file="}{System.Net.WebUtility.UrlEncode(request.Url.ToString())}");
                    return true;
                }

                return base.ShouldOverrideUrlLoading(view, request);
            }

            public void onProgressChanged(global::Android.Webkit.WebView view, int progress)
            {
                if (progress >= 100)
                    AndroidHUD.AndHUD.Shared.Dismiss(Settings.AppContext);
                else
                    AndroidHUD.AndHUD.Shared.Show(Settings.AppContext, null, -1, AndroidHUD.MaskType.Clear);
            }
        }

        public class ChromeClient : global::Android.Webkit.WebChromeClient
        {
            public override bool OnJsAlert(global::Android.Webkit.WebView view, string url, string message, global::Android.Webkit.JsResult result)
            {
                Xamarin.Helpers.Alert.Show("", message, "Ok", null);
                // Confirming at once lets the page's script continue without waiting for the
                // native dialog. Returning true keeps the WebView from showing its own dialog.
                result.Confirm();

                return true;
            }

            public override void OnGeolocationPermissionsShowPrompt(string origin, global::Android.Webkit.GeolocationPermissions.ICallback callback)
            {
                // Grants location only to the API's origin; the false retain flag means later
                // requests are asked again.
                callback.Invoke(origin, IsApiOrigin(origin), false);
            }
        }

        //Check if string is Valid Json
        public static bool IsValidJson(String strInput)
        {
            // strInput must not be null, as Trim would throw. Only object or array text is parsed,
            // so valid scalars such as 42 still return false.
            strInput = strInput.Trim();
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    JToken.Parse(strInput);
                    return true;
                }
                catch (Newtonsoft.Json.JsonReaderException)
                {
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        public static async System.Threading.Tasks.Task<bool> registerPush(string apiURL, string deviceid, string pushtoken)
        {
            try
            {
                RestClientOptions restClientOptions = new RestClientOptions(apiURL);
                restClientOptions.UserAgent = string.Format("{0} {1}/{2}", restClientOptions.UserAgent, AppName().Replace(" ", ""), AppVersion());
                restClientOptions.RemoteCertificateValidationCallback += ValidateServerCertificate;
                RestClient restClient = new RestClient(restClientOptions);

                RestRequest restRequest = new RestRequest("/?p=mobile&page=push", Method.Post);
                // Sent as "Android/<deviceid>/<pushtoken>".
                restRequest.AddParameter("pushtoken", $"{AppPlatform()}/{deviceid}/{pushtoken}");
                RestResponse restResponse = await restClient.ExecuteAsync(restRequest);

                JObject responseObj = JObject.Parse(restResponse.Content);
                // Success needs a JSON body whose "response" field reads OK. A non-JSON body or a
                // missing field throws and, like network errors, is logged and returns false.
                return responseObj["response"].ToString() == "OK" ? true : false;
            }
            catch (Exception ex)
            {
                CrashLogger(ex, "/?p=mobile&page=push");
                return false;
            }
        }

        public static string uniqueAppInstanceIdentifier()
        {
            // An absent key reads as an empty string, so the first call creates a GUID and stores
            // it under DeviceUUID. Later calls return that value until the app's preferences are
            // cleared.
            string deviceId = Settings.NativeGet<string>("DeviceUUID");
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = Guid.NewGuid().ToString();
                Settings.NativeSet<string>("DeviceUUID", deviceId);
            }
            return deviceId;
        }

        public static HttpClient setupHttpClient(string apiurl, string useragent, System.Net.CookieContainer cookieJar)
        {
            HttpClientHandler httpClientHandler = new HttpClientHandler();
            // Cookies the server sets land in the caller's container, which setWebViewCookies can
            // then copy into a WebView.
            httpClientHandler.CookieContainer = cookieJar;
            httpClientHandler.ServerCertificateCustomValidationCallback += ValidateServerCertificate;

            HttpClient httpClient = new HttpClient(httpClientHandler);
            if (!string.IsNullOrEmpty(useragent))
            {
                // The default agent is removed first so the header holds only the given value; a
                // null or empty agent keeps the default.
                httpClient.DefaultRequestHeaders.Remove("User-Agent");
                httpClient.DefaultRequestHeaders.Add("User-Agent", useragent);
            }
            httpClient.BaseAddress = new Uri(apiurl + "/");
            httpClient.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue() { NoCache = true };

            return httpClient;
        }

        /// <summary>
        /// With App.SSLPinning, a certificate passes only when its public key holds the pin App.APISSL;
        /// without it, the system's verdict decides.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // GetPublicKeyString yields hex, so App.APISSL is searched for as hex text, case
            // ignored, anywhere in the key.
            if (MainNS.App.SSLPinning)
                return !string.IsNullOrEmpty(MainNS.App.APISSL) && certificate != null && certificate.GetPublicKeyString().IndexOf(MainNS.App.APISSL, StringComparison.OrdinalIgnoreCase) != -1;
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        public static void CrashLogger(Exception ex, string request)
        {
            // Reports the handled exception to App Center with the request path and the local time
            // to the minute.
            Crashes.TrackError(ex, new Dictionary<string, string>
            {
                {"Request", request},
                {"Date", DateTime.Now.ToString("MM/dd/yyyy HH:mm tt") },
            });
        }
    }

    /// <summary>
    /// Holds the static Android context and stores values as strings in the default
    /// SharedPreferences, written with ToString and read back through Convert.ChangeType.
    /// </summary>
    public static class Settings
    {
        public static global::Android.Content.Context AppContext { get; set; }

        public static void Init(global::Android.Content.Context ctx)
        {
            AppContext = ctx;
        }

        public static T NativeGet<T>(string key)
        {
            try
            {
                var value = global::Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(AppContext).GetString(key, "");
                // An absent key reads as "", which converts to string but throws for numbers or
                // bools. So NativeGet<int> of a missing key returns 0, and NativeGet<bool> returns
                // false.
                return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
            }
            catch
            {
                return default(T);
            }
        }

        public static void NativeSet<T>(string key, T value)
        {
            var editor = global::Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(AppContext).Edit();

            editor.PutString(key, value.ToString());
            // Commit writes synchronously, and a null value throws on ToString. A bool is stored
            // as "True" or "False", which NativeGet<bool> parses back.
            editor.Commit();
        }

        public static T Retrieve<T>(System.Linq.Expressions.Expression<Func<ConfigEntry<T>>> expr)
        {
            // The key is the name of the member the lambda reads, so () => Config.Sound gives
            // "Sound"; a body that is not a plain member access fails this cast.
            string key = ((System.Linq.Expressions.MemberExpression)expr.Body).Member.Name;
            var value = global::Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(AppContext)
                   .GetString(key, null);

            if (value == null)
            {
                // The first read of a key stores the entry's Default and reads again. Default must
                // not be null, since Save calls ToString on it.
                Save(expr, expr.Compile().Invoke().Default);
                return Retrieve(expr);
            }

            try
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch
            {
                return default(T);
            }
        }


        public static void Save<T>(System.Linq.Expressions.Expression<Func<ConfigEntry<T>>> expr, T value)
        {
            string key = ((System.Linq.Expressions.MemberExpression)expr.Body).Member.Name;
            var editor = global::Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(AppContext).Edit();

            editor.PutString(key, value.ToString());
            editor.Commit();
        }


        public static void Toggle(System.Linq.Expressions.Expression<Func<ConfigEntry<bool>>> expr)
        {
            var value = Retrieve(expr);
            // Reads the current value, defaulting if never set, and stores its negation, so "True"
            // becomes "False".
            Save(expr, !value);
        }
    }

    /// <summary>
    /// Supplies Retrieve's default; the name of the member holding the entry is its preference key.
    /// </summary>
    public class ConfigEntry<T>
    {
        public T Default { get; set; }
    }
}
