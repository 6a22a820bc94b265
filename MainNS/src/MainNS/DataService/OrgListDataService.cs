/*
 * Lazily creates one shared instance that turns JSON into an organisation list view model and
 * caches it, so later calls without JSON get the same object back.
 */
using MainNS.ViewModels.Navigation;
using Newtonsoft.Json;

namespace MainNS.DataService
{
    public class OrgListDataService
    {
        private static OrgListDataService instance;
        MainNS.ViewModels.Navigation.OrgListViewModel orgListViewModel;

        public static OrgListDataService Instance => instance ?? (instance = new OrgListDataService());

        public MainNS.ViewModels.Navigation.OrgListViewModel OrgListViewModel(string itemsJson = "")
        {
            if (!string.IsNullOrEmpty(itemsJson)) { orgListViewModel = PopulateData<MainNS.ViewModels.Navigation.OrgListViewModel>(itemsJson); }

            // After a non-empty call this returns the model just parsed; with empty input and
            // nothing cached, the empty string itself goes to the deserializer.
            return orgListViewModel ?? (orgListViewModel = PopulateData<MainNS.ViewModels.Navigation.OrgListViewModel>(itemsJson));
        }

        static T PopulateData<T>(string itemsJson)
        {
            return JsonConvert.DeserializeObject<T>(itemsJson);
        }
    }
}
