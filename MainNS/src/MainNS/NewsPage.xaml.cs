/*
 * Shows news and eblast lists bound to a NewsViewModel built from the navigation item, loads items
 * when the list is empty, and opens a tapped item in an in-app browser.
 */
using MainNS.Models.Navigation;
using MainNS.ViewModels;
using System;
using Xamarin.Forms;

namespace MainNS
{
    public partial class NewsPage : ContentPage
    {
        NewsViewModel viewModel;

        public NewsPage(string filter, NavModel navitem)
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "Back");
            
            BindingContext = viewModel = new NewsViewModel(navitem);
            viewModel.filter = filter;
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as newsDataModel;
            if (item == null)
                return;

            // After the browser page is pushed, clearing the active tab's selection lets the same
            // row fire selection again.
            await Navigation.PushAsync(new InAppBrowser("", item.title, App.APIURL + item.permalink, false));
            (viewModel.activeTab == "eblast" ? EblastsListView : NewsListView).SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Plugin.DeviceOrientation.CrossDeviceOrientation.Current.UnlockOrientation();
            // Loading runs only while EblastItems is empty, so returning from the browser keeps
            // loaded items.
            if (viewModel.EblastItems.Count == 0)
            {
                viewModel.LoadItemsCommand.Execute(null);                
            }
        }

    }
}
