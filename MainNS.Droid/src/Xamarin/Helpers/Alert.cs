using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Helpers
{
    public static class Alert
    {
        public static EditText InputText
        {
            get;
            set;
        }
        public static global::Android.App.AlertDialog LastAlert
        {
            get;
            set;
        }
        public static global::Android.App.Activity UIThread
        {
            get;
            set;
        } //When the Input is called from a thread different than the Main thread, this dialog must be called from the Main Thread itself
        public static int ThemeId { get; set; }
        public static Task<string> Input(string title, string message, string button = "Ok", string cancelbutton = null, InputTypes types = InputTypes.ClassText, string defValue = "")
        {
            var tcs = new TaskCompletionSource<string>(); //This will be passed to the action callback for taking the typed value
            InputText = new EditText(UIThread) { InputType = InputTypes.ClassText | types };

            UIThread.RunOnUiThread(() => //This method must be called from the main thread
            {
                var builder = new global::Android.App.AlertDialog.Builder(new ContextThemeWrapper(UIThread, ThemeId));
                builder.SetTitle(title);
                builder.SetMessage(message);
                builder.SetView(InputText);
                builder.SetCancelable(!string.IsNullOrEmpty(cancelbutton));
                builder.SetPositiveButton(button, (s, e) => { tcs.SetResult(InputText.Text); }); //This button always exists
                if (!string.IsNullOrEmpty(cancelbutton))
                {
                    builder.SetNegativeButton(cancelbutton, (s, e) => { tcs.SetResult("CANCELLED"); }); //When the Cancel button is optional
                }
                builder.Show().CancelEvent += (s, e) => { tcs.SetResult("CANCELLED"); }; //Back or a tap outside the dialog cancels it
            });

            return tcs.Task;
        }

        public static Task<bool> Confirm(string title, string message, string yesButton = "Yes", string noButton = "No", Action yesFunc = null, Action noFunc = null)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            UIThread.RunOnUiThread(() => //This method must be called from the main thread
            {
                var builder = new global::Android.App.AlertDialog.Builder(new ContextThemeWrapper(UIThread, ThemeId));
                builder.SetTitle(title);
                builder.SetMessage(message);
                builder.SetCancelable(false);
                builder.SetPositiveButton(yesButton, (s, e) => { tcs.SetResult(true); yesFunc?.Invoke(); });
                builder.SetNegativeButton(noButton, (s, e) => { tcs.SetResult(false); noFunc?.Invoke(); });
                builder.Show();
            });
            return tcs.Task;
        }

        public static Task<bool> Show(string title, string message, string button = "Ok", Action yesFunc = null)
        {
            var tcs = new TaskCompletionSource<bool>(); //This will be passed to the action callback for taking the result

            UIThread.RunOnUiThread(() => //This method must be called from the main thread
            {
                var builder = new global::Android.App.AlertDialog.Builder(new ContextThemeWrapper(UIThread, ThemeId));
                if (!string.IsNullOrEmpty(title))
                {
                    builder.SetTitle(title);
                }
                builder.SetMessage(message);
                builder.SetCancelable(false);
                builder.SetPositiveButton(button, (s, e) => { tcs.SetResult(true); yesFunc?.Invoke(); }); //This button always exists
                builder.Show();
            });
            return tcs.Task;
        }
    }
}
