/*
 * Launcher activity that initialises Settings, the current-activity plugin, Alert and
 * Xamarin.Forms before loading App. It hands the launch intent and later intents to Messaging, and
 * keeps Messaging.isAppRunning true only while the activity is resumed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using FCMClient;
using Plugin.CurrentActivity;
using Xamarin.Helpers;

namespace MainNS.Droid
{
    [Activity(Label = "Bridania Members", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set before App is built, since Common's helpers read Settings.AppContext; Forms.Init
            // must also precede LoadApplication.
            Settings.Init(this);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Alert.UIThread = this;
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
            Messaging.Setup(Intent);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Messaging.isAppRunning = true;
        }

        protected override void OnPause()
        {
            base.OnPause();
            Messaging.isAppRunning = false;
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            Messaging.CheckForMessage(intent);
        }
    }
}
