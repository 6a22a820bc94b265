/*
 * Extends WebView with two bindable properties, a Uri string and a SetUserAgent flag, plus a plain
 * Html string. The bindable values are read and written through GetValue and SetValue, so they
 * support binding and change notification.
 */
using System;
using Xamarin.Forms;

namespace MainNS
{
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(propertyName: "Uri", returnType: typeof(string), declaringType: typeof(CustomWebView), defaultValue: default(string));

        /// <summary>
        /// The registered name "SetUserAgent" matches the CLR property below, so XAML binding uses
        /// that name even though the field is UserAgentProperty.
        /// </summary>
        public static readonly BindableProperty UserAgentProperty = BindableProperty.Create(propertyName: "SetUserAgent", returnType: typeof(bool), declaringType: typeof(CustomWebView), defaultValue: default(bool));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        public bool SetUserAgent
        {
            get { return (bool)GetValue(UserAgentProperty); }
            set { SetValue(UserAgentProperty, value); }
        }

        /// <summary>
        /// A plain auto-property with no bindable backing, so it cannot be a binding target and
        /// raises no change notification.
        /// </summary>
        public string Html { get; set; }
    }
}
