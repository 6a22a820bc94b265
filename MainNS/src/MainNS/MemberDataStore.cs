/*
 * Loads member records by POSTing a form to actionprops.List1Url and caches the last successful
 * result. A request is made only when forceRefresh is set and the device is online. Otherwise the
 * cached list, empty at first, is returned. The response body goes through the session-expiry
 * check and is then parsed from its "memberdata" array on a worker thread. An HTTP failure or
 * timeout returns the cached list, and an expired session returns an empty one.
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
    public class MemberDataStore : IDataStore<memberDataModel>
    {
        IEnumerable<memberDataModel> items;

        public MemberDataStore()
        {
            items = new List<memberDataModel>();
            
        }

        public async Task<IEnumerable<memberDataModel>> GetItemsAsync(bool forceRefresh = false, string datatype = "", string filter = "", ItemActionProperties actionprops = null)
        {

                if (forceRefresh && CrossConnectivity.Current.IsConnected)
                {
                    var json = "";
                    try
                    {
                        // The form sends a single "filter" field whose value is "%".
                        // FormUrlEncodedContent encodes it as %25 on the wire.
                        var fd = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("filter", "%")
                        });

                        // PostAsync does not throw on a non-success status, so only transport
                        // failures reach the HttpRequestException handler below.
                        var response = await App.httpclient.PostAsync(actionprops.List1Url, fd);
                        json = await response.Content.ReadAsStringAsync();


                        if (await App.SharedCode.checkSessionExpired(App.Navigation, json))
                        {
                            // Returns a new empty list without clearing the cache, so a later
                            // non-refresh call still yields the older members.
                            return new List<memberDataModel>();
                        }
                    }
                    catch (HttpRequestException e)
                    {
                        App.SharedCode.CrashLogger(e, actionprops.List1Url);
                        return items;
                    }
                    catch (TaskCanceledException)
                    {
                        return items;
                    }


                    // The cache is replaced only when parsing completes.
                    items = await Task.Run(() =>
                    {
                        JObject o1 = JObject.Parse(json);
                        var values = o1["memberdata"].ToObject<List<memberDataModel>>();
                        return values;
                    });

                }

                return items;
        }

        public async Task<memberDataModel> GetItemAsync(string id)
        {
            // Returns null for a null id or when offline. Failures from the GET or the
            // deserialization are not caught here.
            if (id != null && CrossConnectivity.Current.IsConnected)
            {
                var json = await App.httpclient.GetStringAsync($"api/item/{id}");
                return await Task.Run(() => JsonConvert.DeserializeObject<memberDataModel>(json));
            }

            return null;
        }

 
    }

}
