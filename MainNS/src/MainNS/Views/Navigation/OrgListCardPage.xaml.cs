/*
 * Code-behind for a page whose bindings run against the view model that
 * OrgListDataService.Instance builds from the JSON string passed in.
 */
using MainNS.DataService;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MainNS.Views.Navigation
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrgListCardPage : ContentPage
    {
        public OrgListCardPage(string json)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Back");
            BindingContext = OrgListDataService.Instance.OrgListViewModel(json);
        }
    }
}
