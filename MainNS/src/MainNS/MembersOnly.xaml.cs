/*
 * Builds a members' menu page from organisation settings kept on App. The constructor styles the
 * logo, background and navigation grid from App.orgInfo. It then lays out one coloured tile per
 * navigation item in a two-column grid, and one icon per entry in App.orgNavSocial. Tapping a tile
 * runs its item's action: a browser, in-app view, list page, phone call, action sheet or nested
 * submenu. App.orgInfo, App.orgNav and App.orgNavSocial are all read during construction, so they
 * must be set before the page is created. Logout_Clicked clears App.IsLoggedIn and pops the page,
 * and OnAppearing locks portrait and passes pending remote notifications on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Helpers;
using Xamarin.Helpers.Icons;
using MainNS.Models.Navigation;

namespace MainNS {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembersOnly : ContentPage {

        public MembersOnly(List<NavModel> navitems = null) {
            InitializeComponent();
            // No back arrow is shown; leaving this page goes through Logout_Clicked, which pops it
            // itself.
            NavigationPage.SetHasBackButton(this, false);

            // When no list is passed, the organisation's top-level items are used; submenus pass
            // their own items, so the same layout serves every level.
            var navmenu = navitems ?? App.orgNav;

            if (!string.IsNullOrEmpty(App.orgInfo.ItemLogo)) {
                logo.Source = App.ImageLogo;
            }
            // Margin precedence: on tablets a tablet margin wins, then the logged-in margin, then
            // the default one; a tablet without a tablet margin falls through to the next two.
            // Each value is "left,top,right,bottom" in Thickness order, e.g. "10,20,10,0" gives
            // Thickness(10, 20, 10, 0), so at least four comma-separated numbers are needed or the
            // indexing throws.
            if (Device.Idiom == TargetIdiom.Tablet && !string.IsNullOrEmpty(App.orgInfo.ItemLogoTabletMargin)) {
                string[] defaultMargins = App.orgInfo.ItemLogoTabletMargin.Split(",");
                logo.Margin = new Thickness(
                    Convert.ToDouble(defaultMargins[0]), 
                    Convert.ToDouble(defaultMargins[1]),
                    Convert.ToDouble(defaultMargins[2]),
                    Convert.ToDouble(defaultMargins[3]));
            } else if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoLoggedinMargin)) {
                string[] loggedInMargins = App.orgInfo.ItemLogoLoggedinMargin.Split(",");
                logo.Margin = new Thickness(
                    Convert.ToDouble(loggedInMargins[0]),
                    Convert.ToDouble(loggedInMargins[1]),
                    Convert.ToDouble(loggedInMargins[2]),
                    Convert.ToDouble(loggedInMargins[3]));
            } else if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoMargin)) {
                string[] defaultMargins = App.orgInfo.ItemLogoMargin.Split(",");
                logo.Margin = new Thickness(
                    Convert.ToDouble(defaultMargins[0]),
                    Convert.ToDouble(defaultMargins[1]),
                    Convert.ToDouble(defaultMargins[2]),
                    Convert.ToDouble(defaultMargins[3]));
            }

            // Only the exact strings "Fill" and "AspectFill" map to those modes; any other
            // non-empty value, such as "fill", gives AspectFit. On tablets a tablet aspect
            // overrides the general one.
            if (Device.Idiom == TargetIdiom.Tablet && !string.IsNullOrEmpty(App.orgInfo.ItemLogoTabletAspect))
                logo.Aspect = App.orgInfo.ItemLogoTabletAspect == "Fill" ? Aspect.Fill : App.orgInfo.ItemLogoTabletAspect == "AspectFill" ? Aspect.AspectFill : Aspect.AspectFit;
            else if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoAspect))
                logo.Aspect = App.orgInfo.ItemLogoAspect == "Fill" ? Aspect.Fill : App.orgInfo.ItemLogoAspect == "AspectFill" ? Aspect.AspectFill : Aspect.AspectFit;

            // A zero or negative width leaves the width from the XAML layout untouched.
            if (Device.Idiom == TargetIdiom.Tablet && App.orgInfo.ItemLogoTabletMaxWidth > 0) {
                logo.WidthRequest = App.orgInfo.ItemLogoTabletMaxWidth;
            }

            // Same four-number "left,top,right,bottom" format as the logo margins.
            if (!String.IsNullOrEmpty(App.orgInfo.ItemNavMargin)) {
                string[] defaultMargins = App.orgInfo.ItemNavMargin.Split(",");
                navGrid.Margin = new Thickness(
                    Convert.ToDouble(defaultMargins[0]),
                    Convert.ToDouble(defaultMargins[1]),
                    Convert.ToDouble(defaultMargins[2]),
                    Convert.ToDouble(defaultMargins[3]));
            }
            if (!string.IsNullOrEmpty(App.orgInfo.ItemNavBGColor)) {
                navGrid.BackgroundColor = Color.FromHex(App.orgInfo.ItemNavBGColor);
            }
            // One size drives column gaps, row gaps and outer padding, so the grid's background
            // colour shows through as equal-width lines between and around the tiles.
            if (App.orgInfo.ItemNavBorderSize > 0) {
                navGrid.ColumnSpacing = App.orgInfo.ItemNavBorderSize;
                navGrid.RowSpacing = App.orgInfo.ItemNavBorderSize;
                navGrid.Padding = App.orgInfo.ItemNavBorderSize;
            }

            // Unlike the other settings, the background colour is applied without an emptiness
            // check, so ItemBGColor is expected to hold a hex colour.
            bg.BackgroundColor = Color.FromHex(App.orgInfo.ItemBGColor);
            if (!string.IsNullOrEmpty(App.orgInfo.ItemBGImage)) {
                bg.Source = App.ImageBackground;
            }

            Style navLabelStyle = (Style)Application.Current.Resources["NavLabelFontSize"];
            // Two columns with default star widths split the grid into equal halves.
            ColumnDefinition col1 = new ColumnDefinition();
            ColumnDefinition col2 = new ColumnDefinition();
            navGrid.ColumnDefinitions.Add(col1);
            navGrid.ColumnDefinitions.Add(col2);
            // One row per pair of tiles, rounded up: with 6 items that is 3 rows, and with 5 items
            // also 3, the fifth tile alone in row 2.
            for (int i = 0; i < (navmenu.Count() + 1) / 2; i++) {
                RowDefinition rd = new RowDefinition();
                // Android phones get 100-unit rows; every other platform and idiom gets 120.
                rd.Height = new GridLength(Device.RuntimePlatform == "Android" && Device.Idiom == TargetIdiom.Phone ? 100 : 120);
                navGrid.RowDefinitions.Add(rd);
            }
            // Tile i goes in column 0 when i+1 is odd and column 1 when even, in row
            // ceil((i+1)/2)-1. For example, i=3 lands at column 1, row 1, and i=4 at column 0, row
            // 2.
            for (int i = 0; i < (navmenu.Count()); i++) {
                //creating a stacklayout
                var SL = new StackLayout {
                    HeightRequest = 200,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = 10,
                    BackgroundColor = Color.FromHex(navmenu[i].ItemColor),
                    Opacity = 1,
                    Spacing = 0
                };
                //checking if icon is icon fond or an image and add to the image source
                ImageSource imgsource;
                // An icon string starting with "http:" or "https:" (case-sensitive) loads as a
                // remote image using the app's cache settings; anything else is treated as a name
                // that GetIcon.ByName resolves to a font glyph.
                if (Regex.IsMatch(navmenu[i].ItemIcon, "^http(s)?:")) {
                    imgsource = new UriImageSource {
                        Uri = new Uri(navmenu[i].ItemIcon),
                        CachingEnabled = App.CacheImages,
                        CacheValidity = App.CacheImageTime
                    };
                } else {
                    var icinfo = GetIcon.ByName(navmenu[i].ItemIcon);
                    //then the imagefont to an image source
                    var icfontfamily = Application.Current.Resources[icinfo.FontFamily] as OnPlatform<string>;
                    imgsource = new FontImageSource {
                        FontFamily = icfontfamily,
                        Size = navmenu[i].ItemIconSize,
                        Color = Color.FromHex(navmenu[i].ItemIconColor),
                        Glyph = icinfo.IconCode
                    };
                }
                //then create an image with icon size as height and width. Its center in the center for both vertical and horizontal. using the image source
                var icon = new Image {
                    HeightRequest = navmenu[i].ItemIconSize,
                    WidthRequest = navmenu[i].ItemIconSize,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = imgsource
                };
                //then add the image to the stack layout as a child
                SL.Children.Add(icon);
                //then create a label with the item text in the specified color
                var label = new Label {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Style = navLabelStyle,
                    Text = navmenu[i].ItemName,
                    TextColor = Color.FromHex(navmenu[i].ItemTextColor)
                };
                //then add the label to the stack layout as a second child
                SL.Children.Add(label);
                //then set the action on tap, attache it to the stack layout
                var tap = new TapGestureRecognizer();
                // The tapped item arrives through CommandParameter rather than being read as
                // navmenu[i] inside the lambda. The for-loop variable is shared by every closure,
                // so by tap time it would equal navmenu.Count() and index past the end.
                tap.Command = new Command(async (navaction) => {
                    var navitem = (NavModel)navaction;
                    // A chosen action-sheet entry replaces navitem and then falls through to the
                    // dispatch below. On Cancel or dismissal (a null result), navitem keeps the
                    // "actionsheet" type, which matches no branch, so nothing happens.
                    if (navitem.ItemAction.Type == "actionsheet") {
                        //get titles
                        var actiontitles = navitem.ItemAction.ActionSheetItems.Select((item) => item.Title).ToArray();
                        //display the action sheet
                        var action = await DisplayActionSheet(navitem.ItemAction.Title, "Cancel", null, actiontitles);
                        if ((action ?? "Cancel") != "Cancel") { // not cancel
                            // If two entries share a title, the first one in the list is used.
                            var subnavselection = navitem.ItemAction.ActionSheetItems.First((item) => item.Title == action);
                            // Only the name and action are carried over, because the dispatch
                            // below reads nothing else from the item.
                            navitem = new NavModel {
                                ItemName = subnavselection.Title,
                                ItemAction = subnavselection
                            };
                        }
                    }
                    // Action types not listed here are ignored.
                    if (navitem.ItemAction.Type == "browsersystem") {
                        //launch system browser
                        App.SharedCode.openBrowser(navitem.ItemAction.Url);
                    } else if (navitem.ItemAction.Type == "browserinapp") {
                        //launch in app webview
                        App.openURL(navitem.ItemName, App.APIURL + navitem.ItemAction.Url, navitem.ItemAction.Type, navitem.ItemAction.ShowNav == "true");
                    } else if (navitem.ItemAction.Type == "memberlist") {
                        //launch memberlist
                        await Navigation.PushAsync(new MembersPage("", navitem));
                    } else if (navitem.ItemAction.Type == "eventlist") {
                        //launch eventlist
                        await Navigation.PushAsync(new EventsPage("", navitem));
                    } else if (navitem.ItemAction.Type == "newslist") {
                        //launch newslist
                        await Navigation.PushAsync(new NewsPage("", navitem));
                    } else if (navitem.ItemAction.Type == "phone") {
                        //launch phone call
                        await Launcher.OpenAsync("tel:" + navitem.ItemAction.Url);
                    } else if (navitem.ItemAction.Type == "subnav") {
                        // A restricted submenu goes through the login page with a copy of its
                        // items; any other "subnav" shows them on a new MembersOnly. Both use
                        // App.Navigation rather than this page's stack.
                        if (navitem.ItemAction.Access == "restricted") {
                            await App.Navigation.PushAsync(new LoginPage(new List<NavModel>(navitem.ItemAction.SubNavItems), false), true);
                        } else {
                            await App.Navigation.PushAsync(new MembersOnly(new List<NavModel>(navitem.ItemAction.SubNavItems)), true);
                        }
                    }
                });
                tap.CommandParameter = navmenu[i];
                SL.GestureRecognizers.Add(tap);
                //then add the stacklayout to the navgrid. if number is even then 2 else 1
                navGrid.Children.Add(SL, ((i + 1) % 2 == 0) ? 1 : 0, (int)Math.Ceiling((decimal)(i + 1) / 2) - 1);
            }

            #region SocialLinks
            // Social icons reuse the tile icon logic but sit in the navSocial row, each with a
            // 5-unit margin and no label.
            for (int i = 0; i < App.orgNavSocial.Count(); i++) {
                //checking if icon is icon fond or an image and add to the image source
                ImageSource imgsource;
                if (Regex.IsMatch(App.orgNavSocial[i].ItemIcon, "^http(s)?:")) {
                    imgsource = new UriImageSource {
                        Uri = new Uri(App.orgNavSocial[i].ItemIcon),
                        CachingEnabled = App.CacheImages,
                        CacheValidity = App.CacheImageTime
                    };
                } else {
                    var icinfo = GetIcon.ByName(App.orgNavSocial[i].ItemIcon);
                    //then the imagefont to an image source
                    var icfontfamily = Application.Current.Resources[icinfo.FontFamily] as OnPlatform<string>;
                    imgsource = new FontImageSource {
                        FontFamily = icfontfamily,
                        Size = App.orgNavSocial[i].ItemIconSize,
                        Color = Color.FromHex(App.orgNavSocial[i].ItemIconColor),
                        Glyph = icinfo.IconCode
                    };
                }
                //then create an image with icon size as height and width, using the image source
                var icon = new Image {
                    HeightRequest = App.orgNavSocial[i].ItemIconSize,
                    WidthRequest = App.orgNavSocial[i].ItemIconSize,
                    Margin = 5,
                    Source = imgsource
                };
                //then set the action on tap, attach it to the image
                var tap = new TapGestureRecognizer();
                // This command supports fewer action types than the tiles: no action sheet or
                // subnav, and other types do nothing. It is synchronous, so it returns without
                // waiting for the push or launch to finish.
                tap.Command = new Command((navaction) => {
                    var navitem = (NavModel)navaction;
                    if (navitem.ItemAction.Type == "browsersystem") {
                        //launch system browser
                        App.SharedCode.openBrowser(navitem.ItemAction.Url);
                    } else if (navitem.ItemAction.Type == "browserinapp") {
                        //launch in app webview
                        App.openURL(navitem.ItemName, App.APIURL + navitem.ItemAction.Url, navitem.ItemAction.Type, navitem.ItemAction.ShowNav == "true");
                    } else if (navitem.ItemAction.Type == "memberlist") {
                        //launch memberlist
                        Navigation.PushAsync(new MembersPage("", navitem));
                    } else if (navitem.ItemAction.Type == "eventlist") {
                        //launch eventlist
                        Navigation.PushAsync(new EventsPage("", navitem));
                    } else if (navitem.ItemAction.Type == "newslist") {
                        //launch newslist
                        Navigation.PushAsync(new NewsPage("", navitem));
                    } else if (navitem.ItemAction.Type == "phone") {
                        //launch phone call
                        Launcher.OpenAsync("tel:" + navitem.ItemAction.Url);
                    }
                });
                // Passed as the parameter for the same shared-loop-variable reason as the tile
                // commands.
                tap.CommandParameter = App.orgNavSocial[i];
                icon.GestureRecognizers.Add(tap);
                navSocial.Children.Add(icon);
            }
            #endregion
        }

        /// <summary>
        /// The page pops once the logout request completes or fails, whatever its status code.
        /// </summary>
        async void Logout_Clicked(System.Object sender, System.EventArgs e) {
            // The response is not inspected. Any exception from the request is passed to
            // CrashLogger along with the logout URL, and the method then carries on to log out
            // locally.
            try {
                var response = await App.httpclient.GetAsync(App.orgInfo.ItemAccess.LogoutUrl);
            } catch (Exception ex) {
                App.SharedCode.CrashLogger(ex, App.orgInfo.ItemAccess.LogoutUrl);
            }
            // The flag is cleared even when the request failed, so the app's own state always ends
            // logged out before the page is popped.
            App.IsLoggedIn = false;
            await Navigation.PopAsync(true);
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            // Runs on every appearance, including a return from pages pushed above this one, so
            // portrait is reapplied each time.
            CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);
            // App.remoteNotification is passed by ref, so the handler can replace or clear the
            // stored notification. App.openURL is the callback it can use to open one.
            RemoteNotifications.HandleNotification(Application.Current.MainPage, ref App.remoteNotification, App.openURL);
        }
    }

}
