/*
 * Implements IHUDProvider for Android with the AndroidHUD library, and the assembly attribute
 * registers it with the Xamarin.Forms DependencyService. Shared code can then show a progress,
 * success or error overlay and dismiss it. Each call draws on whatever activity
 * CrossCurrentActivity reports at that moment, with a black mask behind the overlay.
 */
using System;
using AndroidHUD;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Xamarin.Helpers.HUDProvider))]

namespace Xamarin.Helpers
{
    public class HUDProvider : IHUDProvider
    {
        global::Android.Content.Context Context;

        public HUDProvider()
        {
            SetContext(CrossCurrentActivity.Current.Activity);
        }

        #region "Set Context"
        public void SetContext(global::Android.Content.Context FormContext)
        {
            Context = FormContext;
        }
        #endregion

        #region "Display Progress"
        public void DisplayProgress(string message)
        {
            AndHUD.Shared.Show(CrossCurrentActivity.Current.Activity, message, maskType: MaskType.Black);
            return;
        }
        #endregion

        #region "Display Success"
        /// <summary>
        /// Success and error overlays close themselves after messagetime seconds, 3 by default, so
        /// a value of 5 shows one for five seconds. The progress overlay stays until Dismiss is
        /// called.
        /// </summary>
        public void DisplaySuccess(string message, int messagetime = 3)
        {
            AndHUD.Shared.ShowSuccessWithStatus(CrossCurrentActivity.Current.Activity, message, MaskType.Black, TimeSpan.FromSeconds(messagetime));

        }
        #endregion

        #region "Display Error"
        public void DisplayError(string message, int messagetime = 3)
        {
            AndHUD.Shared.ShowErrorWithStatus(CrossCurrentActivity.Current.Activity, message, MaskType.Black, TimeSpan.FromSeconds(messagetime));
        }
        #endregion

        #region "Dismiss"
        public void Dismiss()
        {
            AndHUD.Shared.Dismiss(CrossCurrentActivity.Current.Activity);

            // Dismiss progress, success and error. 
            // You can also dismiss them seperately. 
            // Have a look at README (https://github.com/Redth/AndroidHUD) for available functions.
        }

        #endregion
    }
}
