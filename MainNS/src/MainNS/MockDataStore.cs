/*
 * An in-memory event store seeded with six sample events. Every add, update and delete works
 * directly on one list and reports true whatever happened. Lookups match on eventid.
 */
using MainNS.Models.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MainNS
{
    public class MockDataStore : IDataStore<eventDataModel>
    {

        /// <summary>
        /// The concrete List type is needed for Add and Remove. GetItemsAsync hands out this same
        /// instance.
        /// </summary>
        List<eventDataModel> items;

        public MockDataStore()
        {
            items = new List<eventDataModel>();
            // Each store instance gets fresh GUID ids, so ids differ between instances.
            var mockItems = new List<eventDataModel>
            {
                new eventDataModel { eventid = Guid.NewGuid().ToString(), eventname = "First item", shortdescription="This is an item description." },
                new eventDataModel { eventid = Guid.NewGuid().ToString(), eventname = "Second item", shortdescription="This is an item description." },
                new eventDataModel { eventid = Guid.NewGuid().ToString(), eventname = "Third item", shortdescription="This is an item description." },
                new eventDataModel { eventid = Guid.NewGuid().ToString(), eventname = "Fourth item", shortdescription="This is an item description." },
                new eventDataModel { eventid = Guid.NewGuid().ToString(), eventname = "Fifth item", shortdescription="This is an item description." },
                new eventDataModel { eventid = Guid.NewGuid().ToString(), eventname = "Sixth item", shortdescription="This is an item description." },
            };

            foreach (var item in mockItems)
            {
                items.Add(item);
            }
        }

        public async Task<bool> AddItemAsync(eventDataModel item)
        {
            items.Add(item);

            // Task.FromResult is already completed, so the await returns at once.
            return await Task.FromResult(true);
        }

        public async Task<bool> UpdateItemAsync(eventDataModel item)
        {
            // Only the first event with the same eventid is replaced. If none matches,
            // Remove(null) removes nothing and the item is simply added, so an update acts as an
            // insert.
            var oldItem = items.Where((eventDataModel arg) => arg.eventid == item.eventid).FirstOrDefault();
            items.Remove(oldItem);
            items.Add(item);

            return await Task.FromResult(true);
        }

        public async Task<bool> DeleteItemAsync(string id)
        {
            // An unknown id removes nothing and still reports true.
            var oldItem = items.Where((eventDataModel arg) => arg.eventid == id).FirstOrDefault();
            items.Remove(oldItem);

            return await Task.FromResult(true);
        }

        public async Task<eventDataModel> GetItemAsync(string id)
        {
            return await Task.FromResult(items.FirstOrDefault(s => s.eventid == id));
        }

        /// <summary>
        /// All parameters are ignored, and the live list is returned, so callers see later
        /// additions and removals.
        /// </summary>
        public async Task<IEnumerable<eventDataModel>> GetItemsAsync(bool forceRefresh = false, string datatype = "", string filter = "", ItemActionProperties actionprops = null)
        {
            return await Task.FromResult(items);
        }
    }
}
