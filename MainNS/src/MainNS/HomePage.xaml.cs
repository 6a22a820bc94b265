/*
 * Builds the home screen from the organization settings in App.orgInfo and the item lists
 * App.orgNav and App.orgNavSocial. The constructor styles the logo, background and navigation
 * grid, then turns each navigation item into a tappable tile placed two per row in navGrid, and
 * each social item into a tappable icon in navSocial. Each tap command receives its NavModel
 * through CommandParameter and chooses what to do from ItemAction.Type. OnAppearing locks the page
 * to portrait and either shows a login hint or passes any pending remote notification on. The back
 * button is intercepted and closes the application.
 */
using MainNS.Models.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;
using Xamarin.Helpers;
using Xamarin.Helpers.Icons;
using System.Net.NetworkInformation;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;

namespace MainNS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();

            // The bar is hidden only when the literal checked is non-empty and access is exactly
            // "public". Any other access value shows it.
            NavigationPage.SetHasNavigationBar(this, string.IsNullOrEmpty("ORGANIZATION_ID_PLACEHOLDER") || App.orgInfo.ItemAccess.Access != "public");

            //Setting Try
            if (!string.IsNullOrEmpty(App.orgInfo.ItemLogo))
            {
                logo.Source = App.ImageLogo;
            }

            if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoTabletMargin) && Device.Idiom == TargetIdiom.Tablet)
            {
                // The setting is a comma-separated left, top, right, bottom list, so "10,20,10,0"
                // gives left 10, top 20, right 10 and bottom 0. Fewer than four parts makes the
                // indexing throw. On tablets the tablet margin wins, and the general margin is
                // used only when it is empty.
                var margins = App.orgInfo.ItemLogoTabletMargin.Split(",");
                logo.Margin = new Thickness(Convert.ToDouble(margins[0]), Convert.ToDouble(margins[1]), Convert.ToDouble(margins[2]), Convert.ToDouble(margins[3]));
            } else if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoMargin))
            {
                var margins = App.orgInfo.ItemLogoMargin.Split(",");
                logo.Margin = new Thickness(Convert.ToDouble(margins[0]), Convert.ToDouble(margins[1]), Convert.ToDouble(margins[2]), Convert.ToDouble(margins[3]));
            }

            if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoAspect))
            {
                // Only the exact strings "Fill" and "AspectFill" select those modes. Every other
                // non-empty value falls back to AspectFit.
                logo.Aspect = (App.orgInfo.ItemLogoAspect == "Fill" ? Aspect.Fill : App.orgInfo.ItemLogoAspect == "AspectFill" ? Aspect.AspectFill : Aspect.AspectFit);
            }

            if (Device.Idiom == TargetIdiom.Tablet && App.orgInfo.ItemLogoTabletMaxWidth > 0)
            {
                logo.WidthRequest = App.orgInfo.ItemLogoTabletMaxWidth;
            }

            if (!string.IsNullOrEmpty(App.orgInfo.ItemNavMargin))
            {
                var margins = App.orgInfo.ItemNavMargin.Split(",");
                navGrid.Margin = new Thickness(Convert.ToDouble(margins[0]), Convert.ToDouble(margins[1]), Convert.ToDouble(margins[2]), Convert.ToDouble(margins[3]));
            }

            if (!string.IsNullOrEmpty(App.orgInfo.ItemNavBGColor))
            {
                navGrid.BackgroundColor = Color.FromHex(App.orgInfo.ItemNavBGColor);
            }

            if (App.orgInfo.ItemNavBorderSize > 0)
            {
                // Spacing and padding share one size, so the grid's background colour shows as
                // even gaps, like a border, around and between the tiles.
                navGrid.ColumnSpacing = App.orgInfo.ItemNavBorderSize;
                navGrid.RowSpacing = App.orgInfo.ItemNavBorderSize;
                navGrid.Padding = App.orgInfo.ItemNavBorderSize;
            }


            // Unlike the other settings, this runs without an empty check, so ItemBGColor must
            // always hold a hex colour.
            bg.BackgroundColor = Color.FromHex(App.orgInfo.ItemBGColor);
            if (!string.IsNullOrEmpty(App.orgInfo.ItemBGImage))
            {
                bg.Source = App.ImageBackground;
            }
            // The cast gives null if the resource is not a Style, and the labels then keep their
            // default style.
            var titleFontSize = Xamarin.Forms.Application.Current.Resources["NavLabelFontSize"] as Xamarin.Forms.Style;
            /* Processing Nav Items */
            /* Left Column Defaults */
            var columnDefinitionLeft = new ColumnDefinition();
            /* Right Column Defaults */
            var columnDefinitionRight = new ColumnDefinition();
            // Two equal star columns, so tiles always sit two per row.
            navGrid.ColumnDefinitions.Add(columnDefinitionLeft);
            navGrid.ColumnDefinitions.Add(columnDefinitionRight);
            /* Row Definitions */
            for (int i = 0; i < (App.orgNav.Count() + 1) / 2; i++)
            {
                // Integer division rounds up the row count. Five items give (5+1)/2 = 3 rows and
                // four give 2. Android phones get 100-unit rows and everything else gets 120.
                var rowDefinition = new RowDefinition { Height = new GridLength(Device.RuntimePlatform == "Android" && Device.Idiom == TargetIdiom.Phone ? 100 : 120) };
                navGrid.RowDefinitions.Add(rowDefinition);
            }
            for (int i = 0; i < App.orgNav.Count(); i++)
            {
                /* Build Navigation Item View */
                var navitemstack = new StackLayout
                {
                    HeightRequest = 200,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(10),
                    BackgroundColor = Color.FromHex(App.orgNav[i].ItemColor),
                    Opacity = 1,
                    Spacing = 0
                };
                /* Image */
                ImageSource imageOption;
                // Icons starting with "http:" or "https:" load from the web, using the app-wide
                // cache settings. Any other value is treated as an icon name for the icon-font
                // lookup.
                if (Regex.IsMatch(App.orgNav[i].ItemIcon, @"^http(s)?:"))
                {
                    imageOption = new UriImageSource
                    {
                        Uri = new Uri(App.orgNav[i].ItemIcon),
                        CachingEnabled = App.CacheImages,
                        CacheValidity = App.CacheImageTime
                    };
                }
                else
                {
                    // The lookup returns the resource key of the font family and the glyph code
                    // for the named icon.
                    var identicon = GetIcon.ByName(App.orgNav[i].ItemIcon);
                    // The font family resource is per platform. Its conversion to string picks the
                    // value for the running platform.
                    OnPlatform<string> fontOption = Xamarin.Forms.Application.Current.Resources[identicon.FontFamily] as Xamarin.Forms.OnPlatform<string>;
                    imageOption = new FontImageSource
                    {
                        FontFamily = fontOption,
                        Size = App.orgNav[i].ItemIconSize,
                        Color = Color.FromHex(App.orgNav[i].ItemIconColor),
                        Glyph = identicon.IconCode
                    };
                }
                var navitemimage = new Image
                {
                    HeightRequest = App.orgNav[i].ItemIconSize,
                    WidthRequest = App.orgNav[i].ItemIconSize,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = imageOption
                };
                // The icon goes above the label because the stack is vertical.
                navitemstack.Children.Add(navitemimage);
                var navitemlabel = new Label { HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start, Style = titleFontSize, Text = App.orgNav[i].ItemName, TextColor = Color.FromHex(App.orgNav[i].ItemTextColor) };
                navitemstack.Children.Add(navitemlabel);
                /* Add Tap Gesture */
                navitemstack.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(async navaction =>
                    {
                        // The parameter is the NavModel set in CommandParameter below. It is the
                        // item captured for this tile, not the loop variable.
                        var navitem = (NavModel)navaction;
                        /* ACTION SHEET FUNCTION */
                        if (navitem.ItemAction.Type == "actionsheet")
                        {
                            // The sheet lists the sub-item titles. The chosen title is then
                            // matched back to its item, so if two titles are the same the first
                            // one wins.
                            string[] actionsheetOptions = navitem.ItemAction.ActionSheetItems.Select(item => item.Title).ToArray();
                            var action = await DisplayActionSheet(navitem.ItemAction.Title, "Cancel", null, actionsheetOptions);
                            // A dismissed sheet returns null, which is treated like the Cancel
                            // button. In that case navitem keeps the "actionsheet" type, no branch
                            // below matches, and the tap does nothing.
                            if ((action ?? "Cancel") != "Cancel")
                            {
                                var actionsheetnav = navitem.ItemAction.ActionSheetItems.First(item => item.Title == action);
                                // Replacing navitem makes the dispatch below run on the chosen
                                // sub-item's own action type and URL.
                                navitem = new NavModel()
                                {
                                    ItemName = actionsheetnav.Title,
                                    ItemAction = actionsheetnav
                                };
                                // These overrides are written into the shared
                                // App.orgInfo.ItemAccess, so later login, forgot, renewal and join
                                // screens see them. Nothing here restores the earlier values, so
                                // they stay in place for later taps.
                                if (!string.IsNullOrEmpty(actionsheetnav.LoginUrl))
                                    App.orgInfo.ItemAccess.LoginUrl = actionsheetnav.LoginUrl;
                                if (!string.IsNullOrEmpty(actionsheetnav.LoginHeading))
                                    App.orgInfo.ItemAccess.LoginHeading = actionsheetnav.LoginHeading;
                                if (!string.IsNullOrEmpty(actionsheetnav.ForgotUrl))
                                    App.orgInfo.ItemAccess.ForgotUrl = actionsheetnav.ForgotUrl;
                                if (!string.IsNullOrEmpty(actionsheetnav.RenewalUrl))
                                    App.orgInfo.ItemAccess.RenewalUrl = actionsheetnav.RenewalUrl;
                                if (!string.IsNullOrEmpty(actionsheetnav.JoinUrl))
                                    App.orgInfo.ItemAccess.JoinUrl = actionsheetnav.JoinUrl;
                                if (!string.IsNullOrEmpty(actionsheetnav.JoinButtonText))
                                    App.orgInfo.ItemAccess.JoinButtonText = actionsheetnav.JoinButtonText;
                            }
                        }

                        /* METHOD IDENTIFICAITON */
                        if (navitem.ItemAction.Type == "browsersystem")
                        {
                            // System-browser links use the URL exactly as stored.
                            App.SharedCode.openBrowser(navitem.ItemAction.Url);
                        }
                        else if (navitem.ItemAction.Type == "browserinapp")
                        {
                            // In-app links are relative: the stored Url is appended to App.APIURL.
                            // The navigation bar is shown only when ShowNav is exactly the string
                            // "true".
                            App.openURL(navitem.ItemName, App.APIURL + navitem.ItemAction.Url, navitem.ItemAction.Type, navitem.ItemAction.ShowNav == "true");
                        }
                        else if (navitem.ItemAction.Type == "memberlist")
                        {
                            // The member, event and news pages are pushed with an empty first
                            // argument and the whole NavModel.
                            await Navigation.PushAsync(new MembersPage("", navitem), true);
                        }
                        else if (navitem.ItemAction.Type == "eventlist")
                        {
                            await Navigation.PushAsync(new EventsPage("", navitem), true);
                        }
                        else if (navitem.ItemAction.Type == "newslist")
                        {
                            await Navigation.PushAsync(new NewsPage("", navitem), true);
                        }
                        else if (navitem.ItemAction.Type == "phone")
                        {
                            // The stored Url is used as a phone number after the "tel:" scheme.
                            await Xamarin.Essentials.Launcher.OpenAsync("tel:" + navitem.ItemAction.Url);
                            return;
                        }
                        else if (navitem.ItemAction.Type == "subnav")
                        {
                            // Only "restricted" goes through LoginPage with the sub-items. Every
                            // other access value shows them on a MembersOnly page. Both use App.Navigation
                            // rather than this page's Navigation.
                            if (navitem.ItemAction.Access == "restricted")
                            {
                                // The sub-items are copied into a new list for the pushed page.
                                await App.Navigation.PushAsync(new LoginPage(navitem.ItemAction.SubNavItems.ToList(), false), true);
                            }
                            else
                            {
                                await App.Navigation.PushAsync(new MembersOnly(navitem.ItemAction.SubNavItems.ToList()), true);
                            }
                        }
                    }),
                    CommandParameter = App.orgNav[i]
                });
                /* Update List */
                navGrid.Children.Add(navitemstack, (i + 1) % 2 == 0 ? 1 : 0, (int)Math.Ceiling((decimal)(i + 1) / 2) - 1);
            }

            // Social Media Links
            //Populate Social Media Icons
            for (int i = 0; i < App.orgNavSocial.Count(); i++)
            {
                ImageSource imageSocialOption;
                // Social icons follow the same rule as the tiles: a web address loads the image
                // from the web, and anything else is looked up as a font icon by name.
                if (Regex.IsMatch(App.orgNavSocial[i].ItemIcon, @"^http(s)?:"))
                {
                    imageSocialOption = new UriImageSource
                    {
                        Uri = new Uri(App.orgNavSocial[i].ItemIcon),
                        CachingEnabled = App.CacheImages,
                        CacheValidity = App.CacheImageTime
                    };
                }
                else
                {
                    var identicon = GetIcon.ByName(App.orgNavSocial[i].ItemIcon);
                    OnPlatform<string> fontOption = Xamarin.Forms.Application.Current.Resources[identicon.FontFamily] as Xamarin.Forms.OnPlatform<string>;
                    imageSocialOption = new FontImageSource
                    {
                        FontFamily = fontOption,
                        Size = App.orgNavSocial[i].ItemIconSize,
                        Color = Color.FromHex(App.orgNavSocial[i].ItemIconColor),
                        Glyph = identicon.IconCode
                    };
                }
                // Each social icon is a plain image with a 5-unit margin, added in list order to
                // navSocial.
                var navitemSocialImg = new Image
                {
                    HeightRequest = App.orgNavSocial[i].ItemIconSize,
                    WidthRequest = App.orgNavSocial[i].ItemIconSize,
                    Margin = new Thickness(5),
                    Source = imageSocialOption
                };
                // Social icons handle the same action types as the tiles except "actionsheet" and
                // "subnav". Any other type does nothing when tapped.
                navitemSocialImg.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(navaction =>
                    { 
                        // The cast relies on CommandParameter below being the social NavModel for
                        // this icon.
                        var navitem = (NavModel)navaction;
                        if (navitem.ItemAction.Type == "browsersystem")
                        {
                            App.SharedCode.openBrowser(navitem.ItemAction.Url);
                        }
                        else if (navitem.ItemAction.Type == "browserinapp")
                        {
                            // As with the tiles, the Url is appended to App.APIURL and ShowNav
                            // must be exactly "true".
                            App.openURL(navitem.ItemName, App.APIURL + navitem.ItemAction.Url, navitem.ItemAction.Type, navitem.ItemAction.ShowNav == "true");
                        }
                        else if (navitem.ItemAction.Type == "memberlist")
                        {
                            // These pushes use this page's Navigation, as the tile commands do for
                            // the same types.
                            Navigation.PushAsync(new MembersPage("", navitem), true);
                        }
                        else if (navitem.ItemAction.Type == "eventlist")
                        {
                            Navigation.PushAsync(new EventsPage("", navitem), true);
                        }
                        else if (navitem.ItemAction.Type == "newslist")
                        {
                            Navigation.PushAsync(new NewsPage("", navitem), true);
                        }
                        else if (navitem.ItemAction.Type == "phone")
                        {
                            Xamarin.Essentials.Launcher.OpenAsync("tel:" + navitem.ItemAction.Url);
                        }
                    }),
                    CommandParameter = App.orgNavSocial[i]
                });

                // Icons are added in list order, so navSocial's own layout sets where they appear.
                navSocial.Children.Add(navitemSocialImg);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        protected override void OnAppearing()
        {
            // The orientation lock and notification check run each time the page appears, not only
            // once. Returning from another page therefore checks the notification again.
            base.OnAppearing();

            //Set Orientation
            CrossDeviceOrientation.Current.LockOrientation(DeviceOrientations.Portrait);

            //Handle Notification
            if (App.remoteNotification.gourltype.IndexOf("secure") > - 1 && !App.IsLoggedIn)
            {
                // The flag makes the hint show only once per notification, even though this check
                // runs on every appearance.
                if (!App.remoteNotification.securehintshown)
                {
                    App.remoteNotification.securehintshown = true;
                    App.SharedCode.AlertShow("Notification", "Please login to view this message.", "OK", null);
                }
            } else
            {
                // The notification is passed by reference so the handler can update the shared
                // App.remoteNotification, with App.openURL used to open its target.
                RemoteNotifications.HandleNotification(Xamarin.Forms.Application.Current.MainPage, ref App.remoteNotification, App.openURL);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Whenever the literal checked is non-empty, a back press on the home page closes the
            // application instead of going back.
            if (!string.IsNullOrEmpty("ORGANIZATION_ID_PLACEHOLDER"))
            {
                App.SharedCode.closeApplication();
            }
            // Returning true tells Xamarin.Forms the press was handled, so the default back
            // navigation does not run. The value uses the same test as the close call above.
            return !string.IsNullOrEmpty("ORGANIZATION_ID_PLACEHOLDER");
        }
    }
}
