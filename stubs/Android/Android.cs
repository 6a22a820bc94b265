// Stand-in for the Android (Mono.Android) members that the app's Android part calls. Each does its real
// work where that is computation (preferences keep values, intents carry extras, the web view fetches
// its page); what a phone would show goes to the Phone's screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Empty in this stub, while Xamarin.Android's version updates the resource ids of
        /// referenced libraries.
        /// </summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { O = 26, Q = 29 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at Q (API 29) in this stub, whereas on a device it reports the running Android
            /// version, so any code that branches on the version always takes the Q path here.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public class Bundle
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ICollection<string> KeySet() => values.Keys;
        public object Get(string key) => values.TryGetValue(key, out object value) ? value : null;
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string value;
        Uri(string value) { this.value = value; }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => value;
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";
        public const string KeyguardService = "keyguard";

        public string PackageName => Phone.Manifest.Package;
        public PM.ApplicationInfo ApplicationInfo { get; } = new PM.ApplicationInfo();
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public object GetSystemService(string name)
        {
            if (name == NotificationService)
                return Android.App.NotificationManager.Instance;
            return name == KeyguardService ? new Android.App.KeyguardManager() : null;
        }

        public void StartActivity(Intent intent) => Phone.Current.StartActivity(intent);
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x4000000, SingleTop = 0x20000000 }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionInsert = "android.intent.action.INSERT";

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public System.Type Component { get; }
        public ActivityFlags Flags { get; private set; }
        public Android.OS.Bundle Extras { get; private set; }

        public Intent(string action, Android.Net.Uri uri = null) { Action = action; Data = uri; }
        public Intent(Context context, System.Type type) { Component = type; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        internal void ReplaceExtras(Intent from) => Extras = from.Extras;

        Intent Put(string name, object value)
        {
            Extras = Extras ?? new Android.OS.Bundle();
            Extras.values[name] = value;
            return this;
        }
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public class ApplicationInfo
    {
        public string LoadLabel(PackageManager pm) => Phone.Manifest.Label;
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { VersionName = Phone.Manifest.VersionName };
    }
}

namespace Android.Preferences
{
    using Android.Content;

    /// <summary>One store of preferences for the app, kept while the phone runs.</summary>
    public class PreferenceManager : ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly PreferenceManager shared = new PreferenceManager();
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        readonly Dictionary<string, string> pending = new Dictionary<string, string>();

        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => shared;

        public string GetString(string key, string defValue)
        {
            lock (values)
                return values.TryGetValue(key, out string value) ? value : defValue;
        }

        /// <summary>
        /// Edit gives back the one shared store, so every editor shares a single set of pending
        /// values. Commit writes only to memory, and the values are lost when the process ends. On
        /// Android, each Edit call gives a new editor and a commit is written to the preferences
        /// file.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            lock (values)
                pending[key] = value;
            return this;
        }

        public bool Commit()
        {
            lock (values)
            {
                foreach (var pair in pending)
                    values[pair.Key] = pair.Value;
                pending.Clear();
            }
            return true;
        }
    }
}

namespace Android.Provider
{
    public static class CalendarContract
    {
        public static class Events
        {
            public static Android.Net.Uri ContentUri { get; } = Android.Net.Uri.Parse("content://com.android.calendar/events");
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string UseFingerprint = "android.permission.USE_FINGERPRINT";
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { ClassText = 1, TextVariationEmailAddress = 0x20 }
}

namespace Android.Views
{
    public class View
    {
        public Android.Content.Context Context { get; }
        public View(Android.Content.Context context) { Context = context; }
    }

    public class ContextThemeWrapper : Android.Content.Context
    {
        /// <summary>
        /// The context and the theme id are both ignored here, so the wrapper takes nothing from
        /// either.
        /// </summary>
        public ContextThemeWrapper(Android.Content.Context context, int themeResId) { }
    }
}

namespace Android.Widget
{
    public class EditText : Android.Views.View
    {
        public EditText(Android.Content.Context context) : base(context) { }
        public Android.Text.InputTypes InputType { get; set; }
        public string Text { get; set; } = "";
    }
}
