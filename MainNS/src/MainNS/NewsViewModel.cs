/*
 * Backs a two-tab screen, e-blasts and news, and gives each tab its own collection. The tab
 * visibility setters decide activeTab. LoadItemsCommand fills the active tab's collection from
 * NewsDataStore. A tap on a tab loads that tab only when its collection is still empty. An IsBusy
 * guard drops overlapping loads. The finally block then reloads once if the user switched to an
 * empty tab while a load was running.
 */
using MainNS.Models.Navigation;
using MainNS.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MainNS
{
    public class NewsViewModel : BaseViewModel
    {
        /// <summary>
        /// The store is fetched from DependencyService on every access rather than held.
        /// </summary>
        public NewsDataStore DataStore => DependencyService.Get<NewsDataStore>();

        public ObservableCollection<newsDataModel> NewsItems { get; set; }
        
        public ObservableCollection<newsDataModel> EblastItems { get; set; }
        public Command LoadItemsCommand { get; set; }

        public ItemActionProperties currentActionProps { get; set; }
        /// <summary>
        /// The default "eblast" matches Tab1 starting visible.
        /// </summary>
        public string activeTab { get; set; } = "eblast";
        public string filter { get; set; } = "";

        bool _isTab1Visible = true;

        bool _isTab2Visible;

        public NewsViewModel(NavModel navitem)
        {
            Title = "E-Blasts / News";
            NewsItems = new ObservableCollection<newsDataModel>();
            EblastItems = new ObservableCollection<newsDataModel>();
            currentActionProps = navitem.ItemAction;
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
            TabTappedCommand = new Command((parameter) =>
            {
                // Parameter "1" selects the e-blast tab. Any other value selects news. Both
                // setters write activeTab, and in each branch they agree on the same value.
                if ((string)parameter == "1")
                {
                    Tab2Visible = false;
                    Tab1Visible = true;

                    // If a load is already running, this Execute is dropped by the IsBusy check.
                    // The finally block in ExecuteLoadItemsCommand picks up that case.
                    if (EblastItems.Count == 0)
                        LoadItemsCommand.Execute(null);
                }
                else
                {
                    Tab1Visible = false;
                    Tab2Visible = true;
                    
                    if (NewsItems.Count == 0)
                        LoadItemsCommand.Execute(null);
                }
            });
        }

        async Task ExecuteLoadItemsCommand()
        {
            // Overlapping calls return at once rather than queueing.
            if (IsBusy)
                return;

            IsBusy = true;
            // The tab is captured so that fetched items go into the collection that was cleared,
            // even if the user switches tabs during the await.
            string tab = activeTab;

            try
            {

                (activeTab == "eblast" ? EblastItems : NewsItems).Clear();
                // activeTab still equals tab here and becomes the store's datatype, which selects
                // List1Url or List2Url.
                var items = await DataStore.GetItemsAsync(true, activeTab,filter, currentActionProps);
                foreach (var item in items)
                {
                    (tab == "eblast" ? EblastItems : NewsItems).Add(item);
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the tab keeps whatever was added before the
                // failure.
                App.SharedCode.CrashLogger(ex, "NewsViewModel");
            }
            finally
            {
                // IsBusy stays set through this one-second delay, so taps during it trigger no
                // load.
                await Task.Delay(1000);
                IsBusy = false;
                // A tab opened while this load ran was not loaded then.
                if (tab != activeTab && (activeTab == "eblast" ? EblastItems : NewsItems).Count == 0)
                    LoadItemsCommand.Execute(null);
            }
        }

        public ICommand TabTappedCommand { private set; get; }

        public bool Tab1Visible
        {
            set
            {
                // This setter only writes activeTab and its own flag. It leaves Tab2Visible
                // untouched, so callers set both properties.
                activeTab = value ? "eblast" : "news";
                _isTab1Visible = value;
                NotifyPropertyChanged("Tab1Visible");
            }

            get { return _isTab1Visible; }
        }

        public bool Tab2Visible
        {
            set
            {
                // true selects "news" and false selects "eblast", which mirrors Tab1Visible.
                activeTab = value ? "news" : "eblast";
                _isTab2Visible = value;
                NotifyPropertyChanged("Tab2Visible");
            }

            get { return _isTab2Visible; }
        }

    }
}
