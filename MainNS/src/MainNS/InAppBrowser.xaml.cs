/*
 * Shows a URL in a web view with a button that either shares that URL or, on event pages that have
 * an event item, opens an action sheet to register, share or save to the calendar. The constructor
 * stores the URL, its name and the optional event in fields that the click handlers read later.
 * The back and forward handlers move through the web view's history, and the orientation lock is
 * released each time the page appears.
 */
using System;
using System.Threading.Tasks;
using Plugin.DeviceOrientation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MainNS
{
    public partial class InAppBrowser : ContentPage
    {
        /// <summary>
        /// Stays null unless the constructor receives an event; OnActionSheetSimpleClicked
        /// dereferences it, so it is only reached through btnShareEvent_Clicked's null check.
        /// </summary>
        eventDataModel currentEventItem;
        string currentURL = "";
        string currentURLName = "";

        public InAppBrowser(string Title, string urlName, string URL, Boolean shownav, eventDataModel eventItem = null, bool setUserAgent = true)
        {
            InitializeComponent();
            
            base.Title = Title;

            // A null or empty urlName hides the share button; otherwise a title containing "Event"
            // in any case, such as "Upcoming Events", labels it "Event Options".
            if (string.IsNullOrEmpty(urlName))
                btnShareEvent.IsVisible = false;
            else
                btnShareEvent.Text = Title.IndexOf("Event", StringComparison.OrdinalIgnoreCase) != -1 ? "Event Options" : "Share this Information";

            currentURL = URL;
            currentURLName = urlName;

            if(eventItem != null)
                currentEventItem = eventItem;

            if (!shownav)
                ToolbarItems.Clear();

            webView.SetUserAgent = setUserAgent;
            webView.Uri = URL;

            btnShareEvent.Clicked += btnShareEvent_Clicked;
        }

        async void OnActionSheetSimpleClicked(System.Object sender, System.EventArgs e)
        {
            string action = "";

            // Register is offered only when the event has a registration link.
            if (!string.IsNullOrEmpty(currentEventItem.registrationlink))
                action = await DisplayActionSheet("Event Options", "Cancel", null, "Register for Event", "Share Event", "Save to Calendar");
            else
                action = await DisplayActionSheet("Event Options", "Cancel", null, "Share Event", "Save to Calendar");
            

            switch (action)
            {
                case "Register for Event":
                    // The link is appended to App.APIURL, and the new page gets an empty urlName,
                    // so its share button is hidden.
                    await Navigation.PushAsync(new InAppBrowser("Register for Event", "", App.APIURL + currentEventItem.registrationlink, true));
                    break;
                case "Share Event":
                    // Shares the page's own URL, not the registration link.
                    await ShareUri(currentURL);
                    break;
                case "Save to Calendar":
                    App.SharedCode.SaveToCalendar(currentEventItem);
                    break;
            }
        }

        async void btnShareEvent_Clicked(object sender, EventArgs e)
        {
            // Both checks are needed; an event-titled page without an event item falls back to
            // plain URL sharing.
            if(Title.IndexOf("Event", StringComparison.OrdinalIgnoreCase) != -1 && currentEventItem != null)
                OnActionSheetSimpleClicked(sender, e);
            else
                await ShareUri(currentURL);
        }

        public async Task ShareText(string text)
        {
            await Share.RequestAsync(new ShareTextRequest
            {
                Text = text,
                Title = "Share Text"
            });
        }

        public async Task ShareUri(string uri)
        {
            // The share sheet takes its title from the urlName given to the constructor.
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = uri,
                Title = currentURLName
            });
        }

        void backButtonClicked(object sender, EventArgs e)
        {
            webView.GoBack();
        }

        void forwardButtonClicked(object sender, EventArgs e)
        {
            webView.GoForward();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CrossDeviceOrientation.Current.UnlockOrientation();
        }


    }
}
