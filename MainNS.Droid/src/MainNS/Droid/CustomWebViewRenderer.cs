/*
 * Registered through ExportRenderer, so on Android each CustomWebView is drawn by this renderer.
 * It builds a fresh WebView with Common's webViewClient and ChromeClient, copies the app's cookies
 * into it, then loads the element's Uri.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Helpers;

[assembly: ExportRenderer(typeof(MainNS.CustomWebView), typeof(MainNS.Droid.CustomWebViewRenderer))]
namespace MainNS.Droid
{
    /// <summary>
    /// The native web view of InAppBrowser: the app's clients, user agent and session cookies, its Uri, and
    /// back and forward when the page asks.
    /// </summary>
    public class CustomWebViewRenderer : ViewRenderer<CustomWebView, global::Android.Webkit.WebView>
    {
        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomWebView> e)
        {
            base.OnElementChanged(e);
            // A null NewElement means the element is being detached, so nothing is built.
            if (e.NewElement == null)
                return;

            var webView = new global::Android.Webkit.WebView(Context);
            webView.SetWebViewClient(new Common.webViewClient());
            webView.SetWebChromeClient(new Common.ChromeClient());
            if (e.NewElement.SetUserAgent)
                webView.Settings.UserAgentString = App.UserAgent;
            // Runs before LoadUrl so the first request already carries the session cookies that
            // App.cookieJar holds for App.APIURL.
            Common.setWebViewCookies(App.cookieJar, App.APIURL);
            ((IWebViewController)e.NewElement).GoBackRequested += (sender, args) => webView.GoBack();
            ((IWebViewController)e.NewElement).GoForwardRequested += (sender, args) => webView.GoForward();
            SetNativeControl(webView);
            webView.LoadUrl(e.NewElement.Uri);
        }
    }
}
