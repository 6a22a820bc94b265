/*
 * Signs a member in to the selected organization: it posts the credentials as a form to that
 * organization's login URL and reads markers in the returned page. login returns true only when
 * the page holds the logged-in marker. Wrong credentials, an expired membership, an unexpected
 * page, an exception or no connection all return false after a message or prompt.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Plugin.Connectivity;

using System.Net.Http;

namespace MainNS.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        public LoginViewModel()
        {
            Title = "Member Login";
        }

        public async Task<bool> login(string username, string password)
        {

            if (CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    App.HUD.DisplayProgress("Please wait...");
                    // orgid and the login URL both come from App.orgInfo, which is set when an
                    // organization is tapped in the org list.
                    var values = new Dictionary<string, string>
                    {
                        {"orgid", App.orgInfo.ItemID},
                        {"pushtoken", App.SharedCode.AppPlatform() + "/" + App.SharedCode.uniqueAppInstanceIdentifier() + "/" + App.SharedCode.NativeGet<string>("PushDeviceToken")},
                        { "username", username },
                        { "password", password }
                    };

                    var content = new FormUrlEncodedContent(values);
                    var responseData = await App.httpclient.PostAsync(App.orgInfo.ItemAccess.LoginUrl, content);

                    var authData = await responseData.Content.ReadAsStringAsync();

                    // This check comes first: a page that still contains the login prompt text
                    // means the credentials were refused, even if it also carries another marker.
                    if(authData.IndexOf("please enter your username and password") != -1)
                    {
                        App.HUD.DisplayError("Incorrect username or password. Please try again.", 3);
                        return false;
                    } 
                    else if (responseData.RequestMessage.RequestUri.ToString().IndexOf(App.orgInfo.ItemAccess.RenewalUrl) != -1 || authData.IndexOf("<!-- memberexpired:yes -->") != -1)
                    {
                        // Reached when the response's request URI contains the renewal path or the
                        // page carries the expired marker; the HUD is dismissed before the confirm
                        // prompt appears.
                        App.HUD.Dismiss();
                        App.SharedCode.AlertConfirm("Membership", "Your membership has expired. Would you like to renew your membership now?", "Yes", "No", () =>
                        {
                            // Only the Yes choice opens the renewal page, whose address is the API
                            // base URL followed by the renewal path.
                            App.openURL("Renew Membership", App.APIURL + App.orgInfo.ItemAccess.RenewalUrl, true);
                        });
                        return false;
                    }
                    else if (authData.IndexOf("<!-- loggedin:yes -->") != -1)
                    {
                        App.HUD.Dismiss();
                        return true;
                    }
                    else
                    {
                        // A page with none of the markers counts as a failure and is handled by
                        // the catch below.
                        throw new Exception("Login issue");
                    }
                }
                catch (Exception ex)
                {
                    App.SharedCode.CrashLogger(ex, "LoginViewModel");
                    App.HUD.DisplayError(App.GeneralError, 3);
                    return false;
                }


            }
            else
            {
                App.HUD.DisplayError("Please make sure you have an active internet connection.", 3);
                return false;
            }


        }

    }
}
