/*
 * Generic async CRUD contract keyed by string id; writes report success as bool, and listing can
 * be forced to refresh.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SysaRen.Core.Services.Interfaces
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item); 
        Task<bool> UpdateItemAsync(T item);
        Task<bool> DeleteItemAsync(string id);
        Task<T> GetItemAsync(string id);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);

    }
}
