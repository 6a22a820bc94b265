// Stand-in for Android.App: activities, dialogs and notifications, shown on the Phone's screen.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnNewIntent(Intent intent) { }

        internal void Create(Intent intent) { Intent = intent; OnCreate(null); }
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
        internal void NewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }

        public void RunOnUiThread(Action action) => Phone.Current.Post(action);
        public void FinishAffinity() => Phone.Current.Close(this);
    }

    public class Service : Context
    {
    }

    public class DialogClickEventArgs : EventArgs
    {
    }

    public class AlertDialog
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public Android.Widget.EditText Input { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public List<(string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons { get; } = new List<(string, EventHandler<DialogClickEventArgs>)>();
        public event EventHandler CancelEvent;

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetView(Android.Views.View view) { dialog.Input = view as Android.Widget.EditText; return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Insert(0, (text, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, handler)); return this; }

            public AlertDialog Show()
            {
                Phone.Current.ShowDialog(new Phone.Dialog(dialog.Title, dialog.Message, dialog.Input,
                    dialog.Buttons.ConvertAll(b => (b.Text, (Action)(() => b.Handler?.Invoke(dialog, new DialogClickEventArgs())))),
                    dialog.Cancelable ? (Action)(() => dialog.CancelEvent?.Invoke(dialog, EventArgs.Empty)) : null));
                return dialog;
            }
        }
    }

    public enum NotificationImportance { Default = 3 }

    [Flags]
    public enum NotificationDefaults { Sound = 1 }

    public class NotificationChannel
    {
        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }

        /// <summary>
        /// The importance is dropped in this stub, while Android keeps it on the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; }
    }

    public class Notification
    {
        internal int Id { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public bool AutoCancel { get; set; }
    }

    public class NotificationManager
    {
        internal static readonly NotificationManager Instance = new NotificationManager();
        internal readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        /// <summary>
        /// The channel is replaced whole here. Android, given an id that already exists, updates
        /// only the name and description.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { Channels[channel.Id] = channel; }
        public void Notify(int id, Notification notification) => Phone.Current.Notify(id, notification);
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, UpdateCurrent = 0x08000000 }

    /// <summary>As on Android, a request code and an intent that differs only in extras and flags give back the
    /// pending intent made before, whose extras change only with UpdateCurrent; a one-shot one ends when sent.</summary>
    public class PendingIntent
    {
        static readonly Dictionary<(int, Type, string, string, string), PendingIntent> live = new Dictionary<(int, Type, string, string, string), PendingIntent>();
        (int, Type, string, string, string) key;
        PendingIntentFlags flags;

        public Intent Intent { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (live)
            {
                var key = (requestCode, intent.Component, intent.Action, intent.Data?.ToString(), intent.Type);
                if (!live.TryGetValue(key, out PendingIntent pending))
                    live[key] = pending = new PendingIntent { key = key, flags = flags, Intent = intent };
                else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                    pending.Intent.ReplaceExtras(intent);
                return pending;
            }
        }

        internal void Send()
        {
            lock (live)
                if (flags.HasFlag(PendingIntentFlags.OneShot))
                    live.Remove(key);
            Phone.Current.StartActivity(Intent);
        }
    }

    public enum Importance { Foreground = 100, Background = 400 }

    public class ActivityManager
    {
        public class RunningAppProcessInfo
        {
            public Importance Importance { get; set; }
        }

        /// <summary>
        /// Only Importance is filled in here, set from whether the phone has the app in front.
        /// Android fills in the other fields of the process state as well.
        /// </summary>
        public static void GetMyMemoryState(RunningAppProcessInfo outState)
        {
            outState.Importance = Phone.Current.InForeground ? Importance.Foreground : Importance.Background;
        }
    }

    public class KeyguardManager
    {
        /// <summary>
        /// Always false in this stub. On Android it tells whether the device is protected by a PIN,
        /// pattern or password.
        /// </summary>
        public bool IsKeyguardSecure => false;
    }
}
