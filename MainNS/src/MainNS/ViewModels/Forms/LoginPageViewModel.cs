/*
 * Login form view model that adds a password field and four commands to the email fields it
 * inherits. The constructor binds each command to a private handler. The forgot-password handler
 * briefly flashes the tapped label as touch feedback.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using Plugin.Connectivity;

namespace MainNS.ViewModels.Forms
{
    [Preserve(AllMembers = true)]
    public class LoginPageViewModel : LoginViewModel
    {

        public LoginPageViewModel() 
        {
            LoginCommand = new Command(LoginClicked);
            SignUpCommand = new Command(SignUpClicked);
            ForgotPasswordCommand = new Command(ForgotPasswordClicked);
            SocialMediaLoginCommand = new Command(SocialLoggedIn);

        }

        private string password;
        public string Password
        {
            get { return password; }
            set
            {
                // An unchanged value, compared as an ordinal string, raises no PropertyChanged.
                if (password == value)
                    return;
                password = value;
                this.NotifyPropertyChanged("Password");
            }
        }

        public Command LoginCommand { get; set; }
        public Command SignUpCommand { get; set; }
        public Command ForgotPasswordCommand { get; set; }
        public Command SocialMediaLoginCommand { get; set; }



        private void LoginClicked(object obj)
        {
        }

        private void SignUpClicked(object obj)
        {
        }

        private async void ForgotPasswordClicked(object obj)
        {
            // The command parameter must be the tapped Label; any other object leaves button null,
            // and the next line then throws inside this async void method.
            Label button = obj as Label;
            // A partly transparent white shows for 100 ms, then the label goes back to
            // transparent.
            button.BackgroundColor = Color.FromHex("#70FFFFFF");
            await Task.Delay(100);
            button.BackgroundColor = Color.Transparent;
        }

        private void SocialLoggedIn(object obj)
        {
        }

    }
}
