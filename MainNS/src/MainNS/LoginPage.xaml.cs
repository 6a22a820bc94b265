using System;
using System.Collections.Generic;
using MainNS.Models.Navigation;
using MainNS.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MainNS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        readonly List<NavModel> navitems;
        readonly bool firstPage;
        readonly LoginViewModel viewModel;

        /// <summary>
        /// The gate to MembersOnly. A null navitems opens the organisation's own menu; firstPage is true
        /// where this page stands in for HomePage as the organisation's first page.
        /// </summary>
        public LoginPage(List<NavModel> navitems, bool firstPage)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            this.navitems = navitems;
            this.firstPage = firstPage;
            BindingContext = viewModel = new LoginViewModel();

            heading.Text = App.orgInfo.ItemAccess.LoginHeading;
            if (!string.IsNullOrEmpty(App.orgInfo.ItemLogoLogin))
            {
                logo.Source = App.ImageLogoLogin;
                logo.IsVisible = true;
            }
            btnJoin.Text = App.orgInfo.ItemAccess.JoinButtonText;
            btnJoin.IsVisible = !string.IsNullOrEmpty(App.orgInfo.ItemAccess.JoinUrl);
        }

        async void Login_Clicked(object sender, EventArgs e)
        {
            if (await viewModel.login(usernameEntry.Text, passwordEntry.Text))
            {
                App.IsLoggedIn = true;
                App.username = usernameEntry.Text;
                App.password = passwordEntry.Text;
                await Navigation.PushAsync(new MembersOnly(navitems), true);
            }
        }

        async void Forgot_Clicked(object sender, EventArgs e)
        {
            await App.SharedCode.forgotLogin(App.APIURL, App.orgInfo.ItemAccess.ForgotUrl);
        }

        void Join_Clicked(object sender, EventArgs e)
        {
            App.openURL(btnJoin.Text, App.APIURL + App.orgInfo.ItemAccess.JoinUrl, true);
        }

        /// <summary>
        /// As the organisation's first page, back closes the app, as it does on HomePage.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (firstPage)
                App.SharedCode.closeApplication();
            return firstPage || base.OnBackButtonPressed();
        }
    }
}
