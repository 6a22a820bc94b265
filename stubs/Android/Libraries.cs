// Stand-ins for Java.Util's calendar, AndroidX, Firebase Messaging, AndroidHUD and Plugin.CurrentActivity,
// as far as the app's Android part calls them.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Java.Util
{
    public enum CalendarField { Year = 1, Month = 2, DayOfMonth = 5, HourOfDay = 11, Minute = 12, Second = 13, Millisecond = 14 }

    public class TimeZone
    {
        internal TimeZoneInfo Info { get; private set; }

        /// <summary>An unknown id gives GMT, as on Android.</summary>
        public static TimeZone GetTimeZone(string id)
        {
            try { return new TimeZone { Info = TimeZoneInfo.FindSystemTimeZoneById(id) }; }
            catch (Exception) { return new TimeZone { Info = TimeZoneInfo.Utc }; }
        }
    }

    /// <summary>A wall time in a time zone, held as fields (month from 0) that are resolved leniently
    /// into an instant when TimeInMillis is read.</summary>
    public class Calendar
    {
        TimeZoneInfo zone;
        readonly Dictionary<CalendarField, int> fields = new Dictionary<CalendarField, int>();

        public static Calendar GetInstance(TimeZone timeZone)
        {
            var calendar = new Calendar { zone = timeZone.Info };
            DateTime now = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZone.Info);
            calendar.fields[CalendarField.Year] = now.Year;
            calendar.fields[CalendarField.Month] = now.Month - 1;
            calendar.fields[CalendarField.DayOfMonth] = now.Day;
            calendar.fields[CalendarField.HourOfDay] = now.Hour;
            calendar.fields[CalendarField.Minute] = now.Minute;
            calendar.fields[CalendarField.Second] = now.Second;
            calendar.fields[CalendarField.Millisecond] = now.Millisecond;
            return calendar;
        }

        public void Set(CalendarField field, int value) { fields[field] = value; }

        public long TimeInMillis
        {
            get
            {
                DateTime wall = new DateTime(fields[CalendarField.Year], 1, 1).AddMonths(fields[CalendarField.Month])
                    .AddDays(fields[CalendarField.DayOfMonth] - 1).AddHours(fields[CalendarField.HourOfDay])
                    .AddMinutes(fields[CalendarField.Minute]).AddSeconds(fields[CalendarField.Second]).AddMilliseconds(fields[CalendarField.Millisecond]);
                return new DateTimeOffset(wall, zone.GetUtcOffset(wall)).ToUnixTimeMilliseconds();
            }
        }
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat
    {
        public class Builder
        {
            readonly Android.App.Notification notification = new Android.App.Notification();

            public Builder(Context context, string channelId) { }

            /// <summary>
            /// This builder ignores the icon, the channel id and the defaults such as sound. It
            /// keeps only the title, the text, auto-cancel and the content intent.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetChannelId(string channelId) => this;
            public Builder SetContentIntent(Android.App.PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetDefaults(int defaults) => this;
            public Android.App.Notification Build() => notification;
        }
    }
}

namespace AndroidX.Core.Hardware.Fingerprint
{
    /// <summary>The phone stand-in has no fingerprint reader.</summary>
    public class FingerprintManagerCompat
    {
        public static FingerprintManagerCompat From(Context context) => new FingerprintManagerCompat();
        public bool IsHardwareDetected => false;
        public bool HasEnrolledFingerprints => false;
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// Every permission is reported as denied here, whatever has been granted.
        /// </summary>
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Denied;
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        public IDictionary<string, string> Data { get; }
        public RemoteMessage(IDictionary<string, string> data) { Data = data; }
    }

    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string token) { }
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}

namespace AndroidHUD
{
    public enum MaskType { None = 1, Clear, Black }

    /// <summary>The progress, success and error overlay, shown on the Phone's screen.</summary>
    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        /// <summary>
        /// The progress value, the mask, centering and the click and cancel callbacks are all
        /// ignored here. Only the kind, the status text and the timeout reach the screen.
        /// </summary>
        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null)
            => Android.Phone.Current.ShowHud("progress", status, timeout);

        public void ShowSuccess(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, Action cancelCallback = null)
            => Android.Phone.Current.ShowHud("success", status, timeout);

        public void ShowError(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, Action cancelCallback = null)
            => Android.Phone.Current.ShowHud("error", status, timeout);

        public void ShowSuccessWithStatus(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, Action cancelCallback = null)
            => ShowSuccess(context, status, maskType, timeout);

        public void ShowErrorWithStatus(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, Action cancelCallback = null)
            => ShowError(context, status, maskType, timeout);

        public void Dismiss(Context context = null) => Android.Phone.Current.ShowHud(null, null, null);
    }
}

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();
        public Android.App.Activity Activity { get; set; }

        public void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { Activity = activity; }
    }
}
