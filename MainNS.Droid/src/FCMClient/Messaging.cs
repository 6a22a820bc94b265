/*
 * Handles push messages on the app side. Setup creates the notification channel, sends a stored
 * device token to the server once, and then checks whether the launching intent came from a tapped
 * notification. Extras from such an intent, or a data payload delivered while the app runs, are
 * copied into the shared MainNS.App.remoteNotification record, with defaults for absent keys.
 * Links whose gourltype contains "secure" are opened only for a logged-in user; otherwise an alert
 * asks the user to log in.
 */
using Android.Content;
using System.Collections.Generic;
using Xamarin.Helpers;
using System.Threading.Tasks;

namespace FCMClient
{
    public  static class Messaging
    {
        /// <summary>
        /// Starts false and is checked by the Firebase service before it passes a data payload to
        /// ReceivedMessage.
        /// </summary>
        public static bool isAppRunning = false;

        public static void Setup(Intent intent)
        {
            LocalNotification.CreateNotificationChannel();

            RegisterPushToken();

            // check if started by push
            CheckForMessage(intent);
        }
        public static void RegisterPushToken()
        {
            // if not already registered in API, register device token
            string mytoken = Settings.NativeGet<string>("PushDeviceToken");
            // Registration runs only when a token is stored and the "PushDeviceTokenSet" flag is
            // empty. The service clears that flag whenever a different token arrives, so a changed
            // token is sent again.
            if (string.IsNullOrEmpty(Settings.NativeGet<string>("PushDeviceTokenSet")) && !string.IsNullOrEmpty(mytoken))
            {
                // The request is not awaited, so callers return before the server answers. The
                // flag is set only on success, so a failed attempt is retried on the next call.
                Task.Run(async () =>
                {
                    if (await Common.registerPush(MainNS.App.APIURL, Common.uniqueAppInstanceIdentifier(), mytoken))
                        Settings.NativeSet("PushDeviceTokenSet", "Yes");
                    return;
                });
            }
        }
  
        public static void CheckForMessage(Intent intent)
        {
            // payload sent when app is started by touching notification bar
            if (intent.Extras != null)
                if (intent.Flags.HasFlag(ActivityFlags.ClearTop) && intent.Flags.HasFlag(ActivityFlags.SingleTop))
                {
                    // Reached only for intents with both ClearTop and SingleTop set, as on the
                    // service's notification intent. Each extra is stored as its ToString text.
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    foreach (var key in intent.Extras.KeySet())
                    {
                        values.Add(key, intent.Extras.Get(key).ToString());
                    }
                    ReceivedMessage(values);
                }
        }

        public static void ReceivedMessage(IDictionary<string, string> remoteMessage)
        {
            // The same shared record is reused for every message, so it is marked new and the
            // secure hint flag is cleared first.
            MainNS.App.remoteNotification.isnew = true;
            MainNS.App.remoteNotification.securehintshown = false;

            MainNS.App.remoteNotification.appid = remoteMessage.ContainsKey("appid") ? remoteMessage["appid"] : "";
            // poproot and msgshow are true only for the exact text "true". An absent msgshow
            // defaults to true, and an absent poproot defaults to false.
            MainNS.App.remoteNotification.poproot = remoteMessage.ContainsKey("poproot") ? remoteMessage["poproot"] == "true" : false;

            MainNS.App.remoteNotification.msgtitle = remoteMessage.ContainsKey("msgtitle") ? remoteMessage["msgtitle"] : "Notification";
            MainNS.App.remoteNotification.msglong = remoteMessage.ContainsKey("msglong") ? remoteMessage["msglong"] : "";
            // The short text comes from the "message" key, the same key the service shows as the
            // notification body.
            MainNS.App.remoteNotification.msgshort = remoteMessage.ContainsKey("message") ? remoteMessage["message"] : "";

            MainNS.App.remoteNotification.msgshow = remoteMessage.ContainsKey("msgshow") ? remoteMessage["msgshow"] == "true" : true;
            MainNS.App.remoteNotification.gourl = remoteMessage.ContainsKey("gourl") ? remoteMessage["gourl"] : "";
            MainNS.App.remoteNotification.gourltype = remoteMessage.ContainsKey("gourltype") ? remoteMessage["gourltype"] : "";

            // process received remote notification
            if (MainNS.App.remoteNotification.gourltype.IndexOf("secure") == -1 || (MainNS.App.remoteNotification.gourltype.IndexOf("secure") != -1 && MainNS.App.IsLoggedIn == true))
            {
                // HandleNotification receives the shared record by ref, and runs on the main
                // thread because ReceivedMessage may be called from the messaging service's
                // thread.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    // this code runs on UI thread
                    Xamarin.Helpers.RemoteNotifications.HandleNotification(Xamarin.Forms.Application.Current.MainPage, ref MainNS.App.remoteNotification, MainNS.App.openURL);
                });
            }
            else
            // Secure Hint
            if (MainNS.App.remoteNotification.gourltype.IndexOf("secure") != -1 && MainNS.App.IsLoggedIn == false)
            {
                // Example: gourltype "securemsg" with IsLoggedIn false lands here, so the link is
                // not opened and only the hint is shown.
                MainNS.App.remoteNotification.securehintshown = true;
                // no attempt to open secure message menu
                // just display the notification
                Alert.Show("Notification", "Please login to view a secure message.", "OK");
            }
        }

    }
}
