// Stand-in for Xamarin.Essentials (whose net10.0 build only throws): secure storage keeps its values on
// the device, and the browser, launcher and share requests are handed to "another app", which the
// phone's screen shows.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        /// <summary>
        /// Values live only in process memory, unlike Xamarin.Essentials, which encrypts them into
        /// platform storage that outlasts a restart.
        /// </summary>
        static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        public static Task SetAsync(string key, string value)
        {
            values[key] = value;
            return Task.CompletedTask;
        }

        public static Task<string> GetAsync(string key)
        {
            return Task.FromResult(values.TryGetValue(key, out string value) ? value : null);
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }
    public enum BrowserTitleMode { Default, Show, Hide }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }
        public BrowserTitleMode TitleMode { get; set; }
        public System.Drawing.Color? PreferredToolbarColor { get; set; }
        public System.Drawing.Color? PreferredControlColor { get; set; }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchOptions options)
        {
            // Only prints the link and ignores options; no browser opens.
            Console.WriteLine($"[handed to browser] {uri}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"[handed to {(uri.StartsWith("tel:") ? "dialer" : "another app")}] {uri}");
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"[handed to share sheet] {request.Title}: {request.Uri ?? request.Text}");
            return Task.CompletedTask;
        }
    }
}
