/*
 * Fetches news items for two list types and caches the last successful result in one field shared
 * by both. A datatype of "eblast" reads List1Url with its "[filter]" token replaced. Any other
 * datatype reads List2Url, and the filter is ignored. A fetch happens only with forceRefresh while
 * online. The body is checked for an expired session and then parsed from its "newsdata" array.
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

    public class NewsDataStore : IDataStore<newsDataModel>
    {
        /// <summary>
        /// One cache serves both list types, so a failed fetch of one type returns whatever the
        /// other type loaded last.
        /// </summary>
        IEnumerable<newsDataModel> items;

        public NewsDataStore()
        {
            items = new List<newsDataModel>();
        }

        public async Task<IEnumerable<newsDataModel>> GetItemsAsync(bool forceRefresh = false, string datatype="", string filter="", ItemActionProperties actionprops = null)
        {
                if (forceRefresh && CrossConnectivity.Current.IsConnected)
                {
                    var json = "";
                    try
                    {
                        // For example, with filter "sports", a List1Url of "a/[filter]/b" becomes
                        // "a/sports/b". An empty filter simply removes the token.
                        json = await App.httpclient.GetStringAsync(datatype == "eblast" ? actionprops.List1Url.Replace("[filter]",filter) : actionprops.List2Url);

                        if (await App.SharedCode.checkSessionExpired(App.Navigation, json))
                        {
                            // A new empty list is returned and the cache is left untouched.
                            return new List<newsDataModel>();
                        }
                    }
                    catch (HttpRequestException e)
                    {
                        // Recomputes the same URL so the log names the address that failed.
                        App.SharedCode.CrashLogger(e, datatype == "eblast" ? actionprops.List1Url.Replace("[filter]", filter) : actionprops.List2Url);
                        return items;
                    }
                    catch (TaskCanceledException )
                    {
                        return items;
                    }


                    // The cache is replaced only after a successful parse.
                    items = await Task.Run(() => {
                        JObject o1 = JObject.Parse(json);
                        var values = o1["newsdata"].ToObject<List<newsDataModel>>();
                        return values;
                    });
                    
                }

                return items;
        }

        public async Task<newsDataModel> GetItemAsync(string id)
        {
                // Returns null for a null id or when offline. Errors from the request are not
                // caught.
                if (id != null && CrossConnectivity.Current.IsConnected)
                {
                    var json = await App.httpclient.GetStringAsync($"api/item/{id}");
                    return await Task.Run(() => JsonConvert.DeserializeObject<newsDataModel>(json));
                }

                return null;
        }
    }
}
