/*
 * Progress, success and error overlays; success and error take a display time defaulting to 3.
 */
namespace Xamarin.Helpers
{
    public interface IHUDProvider
    {
        void DisplayProgress(string message);
        void DisplaySuccess(string message, int messagetime = 3);
        void DisplayError(string message, int messagetime = 3);
        void Dismiss();
    }
}
