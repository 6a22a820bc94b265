using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Firebase.Messaging;
using MainNS.Droid;
using Xamarin.Helpers;

namespace FCMClient
{
  
    [Service(Name = "com.bridania.lanmeto.MyFirebaseMessagingService")]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnNewToken(string token)
        {
            string myPreviousToken = Settings.NativeGet<string>("PushDeviceToken");
            if (string.IsNullOrEmpty(myPreviousToken) || !(myPreviousToken.Equals(token)))
            {
                // remember token
                Settings.NativeSet("PushDeviceToken", token);
                // reset register flag
                Settings.NativeSet("PushDeviceTokenSet", "");
            }

            // register immediately
            Messaging.RegisterPushToken();
        }
        public override void OnMessageReceived(RemoteMessage remoteMessage)
        {
            base.OnMessageReceived(remoteMessage);
            // check if message contains Data payload

            if (remoteMessage.Data.Count == 0)
                return;

            if (Common.isApplicationInTheBackground() == true)
            {
                // if message is delivered while application is in the background
                // show it and let the user open the app

                string messageText = remoteMessage.Data.ContainsKey("message") ? remoteMessage.Data["message"] : "";
                string messageTitle = remoteMessage.Data.ContainsKey("msgtitle") ? remoteMessage.Data["msgtitle"] : "Notification";

                // Create an Intent for the activity you want to start
                Intent resultIntent = new Intent(this, typeof(MainActivity));
                // Set flags to bring existing activity to front
                resultIntent.AddFlags(
                    ActivityFlags.ClearTop | ActivityFlags.SingleTop
                );

                foreach (var key in remoteMessage.Data.Keys)
                {
                    resultIntent.PutExtra(key, remoteMessage.Data[key]);
                }

                PendingIntentFlags flags = PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent;
                // Create a pending intent
                var pendingIntent = PendingIntent.GetActivity(this, LocalNotification.NOTIFICATION_ID, resultIntent, flags);
                var smallIconId = Resource.Drawable.icon;

                var builder = new NotificationCompat.Builder(this, LocalNotification.CHANNEL_ID)
                    .SetSmallIcon(smallIconId)
                    .SetContentTitle(messageTitle)
                    .SetContentText(messageText)
                    .SetAutoCancel(true)
                    .SetChannelId(LocalNotification.CHANNEL_ID)
                    .SetContentIntent(pendingIntent);

                var notificationManager = (NotificationManager)GetSystemService(NotificationService);

                notificationManager.Notify(0, builder.Build());

            }


            // if message is delivered when application is already running
            // we can show the message without notification
            if (Messaging.isAppRunning)
                Messaging.ReceivedMessage(remoteMessage.Data);
        }

    }
}
