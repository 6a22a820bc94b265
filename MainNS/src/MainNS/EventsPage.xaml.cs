using System;
using MainNS.ViewModels;
using MainNS.Models.Navigation;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;

namespace MainNS
{
    public partial class EventsPage : ContentPage
    {
        EventsViewModel viewModel;
        const int RequestLocationId = 44345;

        public EventsPage(string filter,NavModel navitem)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "Back");

            // The view model is both the binding source and a field, so the selection handler and
            // OnAppearing can read its items and action properties.
            BindingContext = viewModel = new EventsViewModel(navitem);

            // The filter is assigned after construction, so the view model's constructor does not
            // see it.
            viewModel.filter = filter;


        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
           
                var item = args.SelectedItem as eventDataModel;
                // Returns on a null selection, such as the one produced by clearing SelectedItem
                // below.
                if (item == null)
                    return;

               // The detail URL is App.APIURL plus Detail1Url with the item's eventid substituted
               // for the "[eventid]" placeholder.
               await Navigation.PushAsync(new InAppBrowser("Event Info",item.eventname, App.APIURL + viewModel.currentActionProps.Detail1Url.Replace("[eventid]", item.eventid), true, item, true));

            // Manually deselect item.
            EventsListView.SelectedItem = null;
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Plugin.DeviceOrientation.CrossDeviceOrientation.Current.UnlockOrientation();
            // Items load only when the list is empty, so coming back from the detail page keeps
            // the current list.
            if (viewModel.Items.Count == 0)
                viewModel.LoadItemsCommand.Execute(null);

        }
    }
}
