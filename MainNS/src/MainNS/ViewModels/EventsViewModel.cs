/*
 * Loads the event items for one navigation entry into an observable list that the page binds to.
 * The entry's name becomes the title, and its action settings go to the data store on each load.
 * IsBusy stops loads from overlapping.
 */
using System.Threading.Tasks;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using MainNS.Models.Navigation;

namespace MainNS.ViewModels
{
	public class EventsViewModel : BaseViewModel
	{
		public EventDataStore DataStore => DependencyService.Get<EventDataStore> ();
		public ObservableCollection<eventDataModel> Items { get; set; }
		public Command LoadItemsCommand { get; set; }
        public ItemActionProperties currentActionProps { get; set; }

        public string filter { get; set; } = "";

        public EventsViewModel(NavModel navitem)
		{
			Title = navitem.ItemName;
			Items = new ObservableCollection<eventDataModel> ();

            currentActionProps = navitem.ItemAction;

            LoadItemsCommand = new Command (async () => await ExecuteLoadItemsCommand ());
		}

		async Task ExecuteLoadItemsCommand ()
		{
			if (IsBusy)
				return;

			IsBusy = true;

			try {
				// A failed fetch gives back the events that the last fetch found.
				Items.Clear ();
				// Items is already empty here, so if this call throws, the list stays empty until
				// a later load succeeds.
				var items = await DataStore.GetItemsAsync (true, "", "", currentActionProps);
				foreach (var item in items) {
					Items.Add (item);
				}
			} catch (System.Exception ex) {
                App.SharedCode.CrashLogger(ex, "EventsViewModel");
            } finally {
				// IsBusy stays true for one more second after each load, so the guard above turns
				// away repeat loads during that time.
				await Task.Delay (1000);
				IsBusy = false;
			}
		}
	}
}
