using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using SysaRen.Core.Services.Interfaces;

namespace SysaRen.Core.Services
{
    public class AkavacheCacheService : ICacheService
    {
        public AkavacheCacheService()
        {
            BlobCache.ApplicationName = "SysaRen.Core";
            BlobCache.EnsureInitialized();
        }


        public async Task<T> GetSafeAsync<T>(string key, CacheMode mode, bool rethrowError = false)
        {
            var cache = GetCache(mode);

            try
            {
                return await cache.GetObject<T>(key);
            }
            catch (Exception exception)
            {
                var error =
                    $"Cache service : error while getting key '{key}' the exeption is :\n{exception}";
#if DEBUG
                System.Diagnostics.Debugger.Break();
#endif
                if (rethrowError)
                {
                    throw;
                }
                return default(T);
            }
        }

        public async Task AddOrUpdateAsync<T>(string key, T value, CacheMode cacheMode, TimeSpan? cacheDuration = null)
        {
            DateTimeOffset? dateTimeOffset = null;

            if (cacheDuration is TimeSpan timespian)
            {
                dateTimeOffset = DateTimeOffset.Now.Add(timespian);
            }

            await GetCache(cacheMode).InsertObject(key, value, dateTimeOffset);
        }

        public async Task<T> GetOrFetchAsync<T>(string key, Func<Task<T>> fetch, CacheMode cacheMode,  TimeSpan? cacheDuration = null)
        {
            DateTimeOffset? dateTime = null;

            if (cacheDuration is TimeSpan timespian)
            {
                dateTime = DateTimeOffset.Now.Add(timespian);
            }

            return await GetCache(cacheMode).GetOrFetchObject(key, fetch, dateTime).FirstOrDefaultAsync();
        }

        public async Task<T> GetAsync<T>(string key, CacheMode cacheMode)
        {
            return await GetCache(cacheMode).GetObject<T>(key).FirstOrDefaultAsync();
        }

        public async Task Shutdown()
        {
            await BlobCache.InMemory.Flush();
            await BlobCache.LocalMachine.Flush();
            await BlobCache.Secure.Flush();
            await BlobCache.UserAccount.Flush();
        }

        static IBlobCache GetCache(CacheMode mode)
        {
            switch (mode)
            {

                case CacheMode.Device:
                    return BlobCache.LocalMachine;
                case CacheMode.InMemory:
                    return BlobCache.InMemory;
                case CacheMode.Secure:
                    return BlobCache.Secure;
                case CacheMode.User:
                    return BlobCache.UserAccount;
                default:
                    throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
            }
        }
        public async Task<bool> Remove(string key, CacheMode cacheMode)
        {
            try
            {
                await GetCache(cacheMode).Invalidate(key);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
