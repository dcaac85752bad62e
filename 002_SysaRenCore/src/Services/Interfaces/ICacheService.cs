/*
 * Contract for an async key-value cache across four modes: secure, user, device and in-memory.
 * GetOrFetchAsync takes a delegate that produces the value, and writes accept an optional duration
 * per entry.
 */
using System;
using System.Threading.Tasks;

namespace SysaRen.Core.Services.Interfaces
{
    public enum CacheMode
    {
        Secure,
        User,
        Device,
        InMemory
    }

    public interface ICacheService
    {
        Task<T> GetSafeAsync<T>(string key, CacheMode mode, bool rethrowError = false);
        Task AddOrUpdateAsync<T>(string key, T value, CacheMode cacheMode, TimeSpan? cacheDuration = null);
        Task<T> GetOrFetchAsync<T>(string key, Func<Task<T>> fetch, CacheMode cacheMode, TimeSpan? cacheDuration = null);
        Task<T> GetAsync<T>(string key, CacheMode cacheMode);
        Task<bool> Remove(string key, CacheMode cacheMode);
        Task Shutdown();
    }
}
