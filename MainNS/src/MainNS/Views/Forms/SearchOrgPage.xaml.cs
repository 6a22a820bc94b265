/*
 * In test mode the page hides its content and, once the shared HTTP client's default headers
 * include the user agent, triggers the view model's search. The constructor prepares the busy,
 * hidden view, and OnAppearing does the waiting and triggering.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using MainNS.Models;
using MainNS.ViewModels.Forms;
using System.Threading.Tasks;
using Plugin.Connectivity;

namespace MainNS.Views.Forms
{
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchOrgPage : ContentPage
    {
        /// <summary>
        /// MinValue makes the first appearance always pass the five-second check.
        /// </summary>
        private DateTime lastAppeared = DateTime.MinValue; 
		public SearchOrgPage ()
		{
			InitializeComponent ();
            NavigationPage.SetBackButtonTitle(this, "Back");
            if (App.test || (!String.IsNullOrEmpty(App.TestCredentials))) {
                IsBusy = true;
                pageContent.IsVisible = false;
                NavigationPage.SetHasNavigationBar(this, false);

                BackgroundImageSource = "bg.jpg";

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reappearing three seconds after the last run does nothing.
            if ((DateTime.Now - lastAppeared).TotalSeconds > 5)
            {
                // Set before the wait starts, so appearances during the wait are also skipped.
                lastAppeared = DateTime.Now;
                Task.Run(async () =>
                {
                    // Polls each second on a pool thread until UserAgent is non-empty and found in
                    // the headers' text.
                    while (String.IsNullOrEmpty(App.UserAgent) || (App.httpclient.DefaultRequestHeaders.ToString().IndexOf(App.UserAgent) == -1))
                    {
                        Task.Delay(1000).Wait();

                    }
                    // The view model call runs on the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (App.test || (!String.IsNullOrEmpty(App.TestCredentials)))
                        {
                            if (App.APIURL != "https://www.orgsearch.example") App.resetAPI();
                            (BindingContext as SearchOrgViewModel).SearchClicked(null);
                        }
                    });
                });
            }
        }
    }
}
