/*
 * Loads event records from a remote JSON list and caches the last successful result. A refresh
 * only happens when forceRefresh is set and the device is online. In that case it fetches
 * actionprops.List1Url, checks the response for an expired session, and parses the "eventsdata"
 * array off the calling thread. An expired session returns an empty list. An HTTP failure or
 * timeout returns the cached list instead.
 */
using MainNS.Models.Navigation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace MainNS
{
    public class EventDataStore : IDataStore<eventDataModel> 
    {
        IEnumerable<eventDataModel> items;

        public EventDataStore()
        {
            items = new List<eventDataModel>();
        }

        public async Task<IEnumerable<eventDataModel>> GetItemsAsync(bool forceRefresh = false, string datatype = "", string filter = "", ItemActionProperties actionprops = null)
        {     
                // actionprops is dereferenced only on this path, so callers that pass forceRefresh
                // must also supply it.
                if (forceRefresh && CrossConnectivity.Current.IsConnected)
                {
                    var json = "";
                    try
                    {
                        json = await App.httpclient.GetStringAsync(actionprops.List1Url);

                        if (await App.SharedCode.checkSessionExpired(App.Navigation, json))
                        { 
                            // A new empty list is returned, but the cache is left as it was, so a
                            // later non-refresh call still returns the previous data.
                            return new List<eventDataModel>();
                        }
                    }
                    catch (HttpRequestException e)
                    {
                        App.SharedCode.CrashLogger(e, actionprops.List1Url);
                        return items;
                    }
                    catch (TaskCanceledException)
                    {
                        // Cancellation, including an HttpClient timeout, is not logged and falls
                        // back to the cached list.
                        return items;
                    }

                    // The cache is replaced only after parsing succeeds.
                    items = await Task.Run(() =>
                    {
                        JObject o1 = JObject.Parse(json);
                        var values = o1["eventsdata"].ToObject<List<eventDataModel>>();
                        return values;
                    });

                }

                return items;
        }

        public async Task<eventDataModel> GetItemAsync(string id)
        {
                
            // Returns null when the id is null or the device is offline. The relative path
            // resolves against the shared client's base address.
            if (id != null && CrossConnectivity.Current.IsConnected)
                {
                    var json = await App.httpclient.GetStringAsync($"api/item/{id}");
                    return await Task.Run(() => JsonConvert.DeserializeObject<eventDataModel>(json));
                }

                return null;
        }

    }
}
