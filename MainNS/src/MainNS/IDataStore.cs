/*
 * Asynchronous source of T items: one item by string id, or a collection shaped by optional
 * arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MainNS.Models.Navigation;

namespace MainNS
{
    public interface IDataStore<T>
    {
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false, string datatype = "", string filter = "", ItemActionProperties actionprops = null);
    }
}
