/*
 * Loads the members for one navigation entry into AllItems and shows in Items only those whose
 * name matches SelectedFilter. Changing the filter filters the stored list again without a new
 * fetch.
 */
using System.Threading.Tasks;

using Xamarin.Forms;

using MainNS.Models.Navigation;
using MvvmHelpers;
using System.Linq;

namespace MainNS.ViewModels
{
	public class MembersViewModel : BaseViewModel
	{
		public MemberDataStore DataStore => DependencyService.Get<MemberDataStore> ();
		public ObservableRangeCollection<memberDataModel> Items { get; set; }
		public ObservableRangeCollection<memberDataModel> AllItems { get; set; }
		public ObservableRangeCollection<string> FilterOptions { get; }
		private string selectedFilter = "All";
		public string SelectedFilter
		{
			get => selectedFilter;
			set
			{
				// SetProperty returns false for an unchanged value, so choosing the same filter
				// again does no work.
				if (SetProperty(ref selectedFilter, value))
					FilterItems();
			}
		}

		public Command LoadItemsCommand { get; set; }
        public ItemActionProperties currentActionProps { get; set; }

        public string filter { get; set; } = "";

        public MembersViewModel(NavModel navitem)
		{
			Title = navitem.ItemName;
			Items = new ObservableRangeCollection<memberDataModel> ();
			AllItems = new ObservableRangeCollection<memberDataModel>();

            // pass link pressed props so we can figure out how to load this data
            currentActionProps = navitem.ItemAction;

            LoadItemsCommand = new Command (async () => await ExecuteLoadItemsCommand ());
		}

		void FilterItems()
		{
			// This is a case-insensitive substring match; for example, the filter "ann" keeps
			// "Joanne". Only the exact text "All" shows everyone, and a null membername throws
			// because Contains is evaluated first.
			Items.ReplaceRange(AllItems.Where(a => a.membername.Contains(SelectedFilter, System.StringComparison.OrdinalIgnoreCase) || SelectedFilter == "All"));
		}

		async Task ExecuteLoadItemsCommand ()
		{
			if (IsBusy)
				return;

			IsBusy = true;

			try {
                Items.Clear ();
				var items = await DataStore.GetItemsAsync (true, "", "", currentActionProps);
                // After a failed fetch, AllItems keeps the previous list, so a later filter change
                // shows the old members again.
                AllItems.ReplaceRange(items);
				FilterItems();
				
			} catch (System.Exception ex) {
                App.SharedCode.CrashLogger(ex, "MembersViewModel");
            } finally {
				await Task.Delay (1000);
				IsBusy = false;
			}
		}
	}
}
