/*
 * Searches the server for organizations by the text in SearchWords and, when it finds any, pushes
 * a list page built from the raw JSON response. A search needs a network connection; while
 * offline, it waits in a polling loop and reruns itself once the connection returns. IsBusy shows
 * the progress HUD during the request, and each error path clears it before showing its own
 * message, so the catch adds no second one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Principal;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Plugin.Connectivity;
using MainNS.Views.Navigation;

namespace MainNS.ViewModels.Forms
{
    [Preserve(AllMembers = true)]
    public class SearchOrgViewModel : LoginViewModel
    {
        private string _searchWords = "";
        /// <summary>
        /// Set for as long as the polling loop in SearchClicked runs, and checked before that loop
        /// is entered.
        /// </summary>
        private bool _waitingForConnection;
        public string SearchWords
        {
            get { return _searchWords; }
            set
            {
                SetProperty(ref _searchWords, value);
            }
        }

        public SearchOrgViewModel()
        {
            SignUpCommand = new Command(SignUpClicked);
            SearchCommand = new Command(SearchClicked);

            if (!string.IsNullOrEmpty("e6f89c17-9e3b-44a0-a916-ee984fce96b6"))
            {
                SearchWords = "e6f89c17-9e3b-44a0-a916-ee984fce96b6";
            }
        }

        public Command SearchCommand { get; set; }
        public Command SignUpCommand { get; set; }

        /// <summary>
        /// This method is async void, so callers cannot await it and the offline loop calls it
        /// without waiting; the obj argument is never read.
        /// </summary>
        public async void SearchClicked(object obj)
        {
            if (CrossConnectivity.Current.IsConnected) // check if the device is connected or has any network connection
            {
                try
                {
                    // Whitespace-only input such as "   " trims to empty and is rejected before
                    // any request. A null SearchWords makes Trim throw, and the catch then passes
                    // it to CrashLogger with no message, because IsBusy is still false.
                    if (string.IsNullOrEmpty(this._searchWords.Trim()))
                    {
                        App.HUD.DisplayError("Please enter a name/keyword/code to search for.", 3);
                        return;
                    }

                    IsBusy = true;

                    // The push token joins three values with slashes, platform, app instance
                    // identifier and stored device token, as in "platform/instance/token".
                    var values = new Dictionary<string, string>
                    {
                        {"orgsearch", _searchWords},
                        {"pushtoken", MainNS.App.SharedCode.AppPlatform() + "/" + MainNS.App.SharedCode.uniqueAppInstanceIdentifier() + "/" + MainNS.App.SharedCode.NativeGet<string>("PushDeviceToken")}
                    };
                    var content = new FormUrlEncodedContent(values);

                    var response = await MainNS.App.httpclient.PostAsync("/?p=mobile&page=orgsearch", content);
                    var apiresponse = await response.Content.ReadAsStringAsync();

                    if (!MainNS.App.SharedCode.IsValidJson(apiresponse))
                    {
                        // IsBusy is cleared before the message, so the setter's HUD dismissal
                        // comes first; the throw then reaches the catch with IsBusy false.
                        IsBusy = false;
                        App.HUD.DisplayError("An error occurred. Please try again later.", 3);
                        throw new Exception("SearchClicked: Invalid json response");
                    }

                    // A missing orgList key makes this throw instead of counting zero; that case
                    // reaches the catch with IsBusy true and gets the generic error.
                    if (JObject.Parse(apiresponse)["orgList"].ToList().Count == 0)
                    {
                        IsBusy = false;
                        App.HUD.DisplaySuccess("We could not find any organizations based on your search criteria.", 3);
                        return;
                    }

                    // The list page receives the raw response string, not a parsed list.
                    await App.Navigation.PushAsync(new OrgListCardPage(apiresponse), string.IsNullOrEmpty("e6f89c17-9e3b-44a0-a916-ee984fce96b6"));

                }
                catch (Exception ex)
                {
                    App.SharedCode.CrashLogger(ex, "/?p=mobile&page=orgsearch");
                    // The early error paths have already cleared IsBusy and shown their message.
                    if (IsBusy)
                    {
                        IsBusy = false;
                        App.HUD.DisplayError("An error occurred. Please try again later.", 3);
                    }
                }
                finally
                {
                    if (IsBusy)
                    {
                        IsBusy = false;
                    }
                }
            }
            else
            {
                App.HUD.DisplayError("Please make sure you have an active internet connection.", 3);

                // we'll automatically rerun the function if the connection comes back
                if (!string.IsNullOrEmpty("e6f89c17-9e3b-44a0-a916-ee984fce96b6") && !_waitingForConnection)
                {
                    // Polls every 5 seconds while offline and keeps a progress HUD up. When the
                    // connection returns, it reruns the search once with the current text. The
                    // loop then ends because its condition is false. Only one loop runs at a time.
                    _waitingForConnection = true;
                    // If the connection returns before this first check, the loop body never runs
                    // and no rerun happens.
                    while (!CrossConnectivity.Current.IsConnected)
                    {
                        await Task.Delay(5000);
                        App.HUD.DisplayProgress("Waiting for active internet connection.");

                        //Check the device connection
                        if (CrossConnectivity.Current.IsConnected)
                        {
                            // This call is not awaited, so _waitingForConnection is cleared while
                            // the rerun may still be in progress.
                            SearchClicked(null);
                        }
                    }
                    _waitingForConnection = false;
                }

            }
        }

        private void SignUpClicked(object obj)
        {
        }
    }
}
