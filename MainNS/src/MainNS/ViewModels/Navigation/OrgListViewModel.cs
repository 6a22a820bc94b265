/*
 * Backs the organization list shown after a search and switches the app to an organization when
 * one is tapped. A tap sets the app-wide organization and gets its navigation JSON, from a
 * keychain cache or from the server. It then caches new data, rebuilds the HTTP client for the
 * organization's domain, loads the navigation lists, applies the colors and images, and opens the
 * login or home page. DefaultSettings keeps the theme colors that were in place before any
 * organization overwrote them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Runtime.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using MainNS.Models.Navigation;
using System.Net.Http;
using Syncfusion.ListView.XForms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using Plugin.Connectivity;

namespace MainNS.ViewModels.Navigation
{
    [Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    [DataContract]
    public class OrgListViewModel : BaseViewModel
    {
        private Command<object> itemTappedCommand;
        /// <summary>
        /// The constructor fills this with the eight theme color resources as they stand at that
        /// moment; NavigateToNextPage later overwrites the same resource keys.
        /// </summary>
        public Dictionary<string, Color> DefaultSettings = new Dictionary<string, Color>();

        public OrgListViewModel(string itemsJson)
        {
            // The cast throws if the key is missing from the application resources or holds
            // something other than a Color.
            DefaultSettings.Add("PrimaryColor", (Color)App.Current.Resources["PrimaryColor"]);
            DefaultSettings.Add("PrimaryTextColor", (Color)App.Current.Resources["PrimaryTextColor"]);
            DefaultSettings.Add("PrimaryDarkColor", (Color)App.Current.Resources["PrimaryDarkColor"]);
            DefaultSettings.Add("PrimaryDarkTextColor", (Color)App.Current.Resources["PrimaryDarkTextColor"]);
            DefaultSettings.Add("PrimaryFieldColor", (Color)App.Current.Resources["PrimaryFieldColor"]);
            DefaultSettings.Add("PrimaryFieldTextColor", (Color)App.Current.Resources["PrimaryFieldTextColor"]);
            DefaultSettings.Add("PrimaryFieldPlaceholderColor", (Color)App.Current.Resources["PrimaryFieldPlaceholderColor"]);
            DefaultSettings.Add("AccentColor", (Color)App.Current.Resources["AccentColor"]);
        }


        public Command<object> ItemTappedCommand
        {
            get
            {
                // The command is created on first read and then reused, so every binding gets the
                // same instance.
                return itemTappedCommand ?? (itemTappedCommand = new Command<object>(NavigateToNextPage));
            }
        }

        [DataMember(Name = "orgList")]
        public ObservableCollection<OrgListModel> orgList { get; set; }

        

        public string ListLength
        {
            get
            {
                // For example, a count of 1 gives "Found 1 organization", while 0 gives "Found 0
                // organizations" and 3 gives "Found 3 organizations".
                return "Found " + orgList.Count + " organization" + (orgList.Count == 1 ? "" : "s");
            }
        }


        /// <summary>
        /// Sets the selected org, loads its nav from cache or server, rebuilds the client, applies
        /// branding, then pushes the next page. Failures inside the try are logged and shown.
        /// </summary>
        public async void NavigateToNextPage(object selectedItem)
        {

            string apiresponse = "";

            // The type check is exact: anything else is cast to the tapped-event args, and a null
            // item or a failed cast throws here, outside the try below.
            if (selectedItem.GetType() == typeof(OrgListModel))
            {
                // App.orgInfo changes even when the device then turns out to be offline.
                App.orgInfo = selectedItem as OrgListModel;
            }
            else
            {
                App.orgInfo = (OrgListModel)((Syncfusion.ListView.XForms.ItemTappedEventArgs)selectedItem).ItemData;
            }

            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    IsBusy = true;

                    // The cache is used when the item's update stamp, read as a long, equals the
                    // stored one. For example, 1700 against a stored 1700 reads the saved
                    // navigation, while a stored 1650 fetches again. A non-numeric stamp throws
                    // and ends in the generic error.
                    if (Convert.ToInt64(App.orgInfo.ItemLastUpdate) == App.SharedCode.NativeGet<long>(App.settingsPrefix() + "orgupdated"))
                    {
                        apiresponse = App.SharedCode.KeyChainGet(App.settingsPrefix() + "orgnav");
                    }

                    // The server is also asked when the stamps match but the keychain entry is
                    // empty.
                    if (string.IsNullOrEmpty(apiresponse))
                    {
                        var values = new Dictionary<string, string>
                        {
                            { "orgid", App.orgInfo.ItemID }
                        };

                        var content = new FormUrlEncodedContent(values);
                        // This request still goes through the previous client and base address;
                        // the client is rebuilt for the organization only further down.
                        var response = await App.httpclient.PostAsync("/?p=mobile&page=orgnav", content);

                        apiresponse = await response.Content.ReadAsStringAsync();
                    }

                    if (!App.SharedCode.IsValidJson(apiresponse))
                    {
                        IsBusy = false;
                        App.HUD.DisplayError("An error occurred. Please try again later.", 3);
                        throw new Exception("NavigateToNextPage: Invalid json response");
                    }


                    // A missing orgNav key makes this throw instead of counting zero; that case
                    // reaches the catch with IsBusy true and shows the generic error.
                    if (JObject.Parse(apiresponse)["orgNav"].ToList().Count == 0)
                    {
                        IsBusy = false;
                        App.HUD.DisplayError("The selected organization could not be loaded. Please try again later.", 3);
                        throw new Exception("No org nav data");
                    }


                    // This runs only after both checks above pass, so an invalid or empty response
                    // is never cached. When the stamps matched, nothing is written, even after a
                    // fetch caused by an empty keychain entry.
                    if (Convert.ToInt64(App.orgInfo.ItemLastUpdate) != App.SharedCode.NativeGet<long>(App.settingsPrefix() + "orgupdated"))
                    {
                        App.SharedCode.KeyChainSet(App.settingsPrefix() + "orgnav", apiresponse);
                        App.SharedCode.NativeSet<string>(App.settingsPrefix() + "orgupdated", App.orgInfo.ItemLastUpdate);
                    }

                    // set api url
                    App.APIURL = App.orgInfo.ItemDomain;
                    App.APISSL = App.orgInfo.ItemSSL;

                    // clear cookes and restart all connections
                    App.cookieJar = new System.Net.CookieContainer();
                    // With a new cookie container and client, later requests go to the
                    // organization's domain and carry no earlier cookies.
                    App.httpclient = App.SharedCode.setupHttpClient(App.APIURL, App.UserAgent, App.cookieJar);

                    // deserialize nav
                    App.orgNav = JsonConvert.DeserializeObject<List<NavModel>>(JsonConvert.SerializeObject((JObject.Parse(apiresponse)["orgNav"])));
                    // Each section is turned back into JSON text and deserialized as a list; a
                    // missing orgSocial section gives null, not an empty list.
                    App.orgNavSocial = JsonConvert.DeserializeObject<List<NavModel>>(JsonConvert.SerializeObject((JObject.Parse(apiresponse)["orgSocial"])));


                    if (App.orgInfo.ItemPreview)
                    {
                        // Preview organizations get thirty seconds of image cache validity, which
                        // applies to the image sources created below.
                        App.CacheImageTime = new System.TimeSpan(0, 0, 0, 30);
                    }

                    #region resources
                    // override theme settings
                    Application.Current.Resources["PrimaryColor"] = Color.FromHex(App.orgInfo.ItemPrimaryColor);
                    Application.Current.Resources["PrimaryTextColor"] = Color.FromHex(App.orgInfo.ItemPrimaryTextColor);
                    Application.Current.Resources["PrimaryDarkColor"] = Color.FromHex(App.orgInfo.ItemPrimaryDarkColor);
                    Application.Current.Resources["PrimaryDarkTextColor"] = Color.FromHex(App.orgInfo.ItemPrimaryDarkTextColor);
                    Application.Current.Resources["PrimaryFieldColor"] = Color.FromHex(App.orgInfo.ItemPrimaryFieldColor);
                    Application.Current.Resources["PrimaryFieldTextColor"] = Color.FromHex(App.orgInfo.ItemPrimaryFieldTextColor);
                    Application.Current.Resources["PrimaryFieldPlaceholderColor"] = Color.FromHex(App.orgInfo.ItemPrimaryFieldPlaceholderColor);
                    Application.Current.Resources["AccentColor"] = Color.FromHex(App.orgInfo.ItemAccentColor);
                    #endregion

                    #region navigation

                    (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Color.FromHex(App.orgInfo.ItemNavBarColor);
                    (Application.Current.MainPage as NavigationPage).BarTextColor = Color.FromHex(App.orgInfo.ItemNavBarTextColor);




                    #endregion

                    // A null or empty logo leaves the previous App.ImageLogo in place. On tablets,
                    // the tablet logo is used when it is set, and the standard one otherwise. new
                    // Uri throws on a malformed address, and the catch then shows the generic
                    // error.
                    if (!string.IsNullOrEmpty(App.orgInfo.ItemLogo))
                    {
                        App.ImageLogo = new UriImageSource
                        {
                            Uri = new Uri((Device.Idiom == TargetIdiom.Tablet) && !string.IsNullOrEmpty(App.orgInfo.ItemLogoTablet) ? App.orgInfo.ItemLogoTablet : App.orgInfo.ItemLogo),
                            CachingEnabled = App.CacheImages,
                            CacheValidity = App.CacheImageTime
                        };
                    }

                    if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoLogin))
                    {
                        App.ImageLogoLogin = new UriImageSource
                        {
                            Uri = new Uri((Device.Idiom == TargetIdiom.Tablet) && !string.IsNullOrEmpty(App.orgInfo.ItemLogoLoginTablet) ? App.orgInfo.ItemLogoLoginTablet : App.orgInfo.ItemLogoLogin),
                            CachingEnabled = App.CacheImages,
                            CacheValidity = App.CacheImageTime
                        };
                    }

                    // The background image has no tablet variant.
                    if (!string.IsNullOrEmpty(App.orgInfo.ItemBGImage))
                    {
                        App.ImageBackground = new UriImageSource
                        {
                            Uri = new Uri(App.orgInfo.ItemBGImage),
                            CachingEnabled = App.CacheImages,
                            CacheValidity = App.CacheImageTime
                        };
                    }

                    // if restricted access, go to login first, else go to the home page
                    if (App.orgInfo.ItemAccess.Access == "restricted") 
                    {
                        // The access value is compared exactly, so "Restricted" with a capital
                        // letter opens the home page.
                        await App.Navigation.PushAsync(new LoginPage(null, true), string.IsNullOrEmpty("e6f89c17-9e3b-44a0-a916-ee984fce96b6"));
                    }
                    else
                    {
                        await App.Navigation.PushAsync(new HomePage(), string.IsNullOrEmpty("e6f89c17-9e3b-44a0-a916-ee984fce96b6"));
                    }
                        

                }
                catch (Exception ex) {
                    App.SharedCode.CrashLogger(ex, "/?p=mobile&page=orgnav");
                    // The early error paths have already cleared IsBusy and shown their message.
                    if (IsBusy)
                    {
                        IsBusy = false;
                        App.HUD.DisplayError("An error occurred. Please try again later.", 3);
                    }
                }
                finally
                {
                    // On success, IsBusy is still true here, so the progress HUD is dismissed only
                    // after the new page has been pushed.
                    if (IsBusy)
                    {
                        IsBusy = false;
                    }
                }

            }
            else
            {
                App.HUD.DisplayError("Please make sure you have an active internet connection.", 3);
            }

        }

    }
}
