/*
 * Shows a member list bound to a MembersViewModel built from the navigation item, loading it when
 * the page appears with no items. Search text becomes the view model's selected filter, and
 * choosing a member or advanced search opens an in-app browser at App.APIURL plus a URL from the
 * current action.
 */
using System;

using Xamarin.Forms;

using MainNS.Models;
using MainNS.Views;
using MainNS.ViewModels;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Xamarin.Essentials;
using MainNS.Models.Navigation;

namespace MainNS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembersPage : ContentPage
    {
        MembersViewModel viewModel;
        public MembersPage(string filter, NavModel navitem)
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "Back");

            if (string.IsNullOrEmpty(navitem.ItemAction.Search1Url)){
                ToolbarItems.RemoveAt(0);
            }

            BindingContext = viewModel = new MembersViewModel(navitem);
            viewModel.filter = filter;
        }



        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as memberDataModel;
            // Clearing the selection below raises this event again with no item, which this check
            // ignores.
            if (item == null)
                return;

            // The member's id replaces the [memberid] placeholder in the detail URL template.
            await Navigation.PushAsync(new InAppBrowser("Member Info", "", App.APIURL + viewModel.currentActionProps.Detail1Url.Replace("[memberid]", item.memberid), false, null, true));

            // Manually deselect item.
            MembersListView.SelectedItem = null;
        }

        private void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty or whitespace-only text resets the filter to All.
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
                viewModel.SelectedFilter = "All";
            else
                viewModel.SelectedFilter = e.NewTextValue; 
        }

        private void AdvancedSearch_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new InAppBrowser("Advanced Search", "", App.APIURL + viewModel.currentActionProps.Search1Url, true, null, true));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Plugin.DeviceOrientation.CrossDeviceOrientation.Current.UnlockOrientation();

            // Loading only while the list is empty keeps existing items when returning from a
            // browser page.
            if (viewModel.Items.Count == 0)
                viewModel.LoadItemsCommand.Execute(null);
        }
   }
}
