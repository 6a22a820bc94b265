/*
 * Registers the app's notification channel so notifications posted under CHANNEL_ID can appear on
 * Android 8.0 and later. Earlier versions have no channels, so the method returns there without
 * doing anything. The channel is created through the current activity, so an activity must already
 * exist when this runs.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Plugin.CurrentActivity;
using Xamarin.Helpers;

namespace FCMClient
{
    public static class LocalNotification
    {

        /// <summary>
        /// The id must match the one the notification builder uses, or posts go to a missing
        /// channel.
        /// </summary>
        public const string CHANNEL_ID = "notif_channel";
        public const int NOTIFICATION_ID = 100;

        public static void CreateNotificationChannel()
        {
            // Notification channels are not supported on this Android version, exit
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;

            string name = Common.AppName();
            string description = "";
            NotificationChannel channel = new NotificationChannel(CHANNEL_ID, name, NotificationImportance.Default)
            {
                Description = description
            };

            NotificationManager notificationManager = (NotificationManager)CrossCurrentActivity.Current.Activity.GetSystemService(Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
    }
}
