// Stand-in for Akavache (BlobCache, IBlobCache and its object extensions): a key-value cache of objects kept
// as JSON, in memory for InMemory and in a file of the app's data folder (blobs-<name>.json) for the others.
// Only the members SysaRen calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Akavache
{
    public interface IBlobCache
    {
        IObservable<Unit> Flush();
        IObservable<Unit> Invalidate(string key);
    }

    public interface ISecureBlobCache : IBlobCache
    {
    }

    public static class BlobCache
    {
        /// <summary>
        /// Stored but never read: each cache's file lives in the app data folder under a fixed name
        /// whatever this holds, while Akavache uses the name to place its caches.
        /// </summary>
        public static string ApplicationName { get; set; }

        public static IBlobCache LocalMachine { get; } = new JsonBlobCache("localmachine");
        public static IBlobCache UserAccount { get; } = new JsonBlobCache("useraccount");
        public static ISecureBlobCache Secure { get; } = new JsonBlobCache("secure");
        public static IBlobCache InMemory { get; } = new JsonBlobCache(null);

        /// <summary>The caches are ready as they are; their files are read and written on each call.</summary>
        public static void EnsureInitialized()
        {
        }
    }

    public static class JsonSerializationMixin
    {
        /// <summary>Fails with KeyNotFoundException when the key is missing or expired.</summary>
        public static IObservable<T> GetObject<T>(this IBlobCache cache, string key)
        {
            // These extensions accept only this stub's own cache, so any other IBlobCache
            // implementation fails with an InvalidCastException, unlike Akavache's extensions,
            // which work on any IBlobCache.
            var json = ((JsonBlobCache)cache).Get(key);
            return json == null
                ? Observable.Throw<T>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."))
                : Observable.Return(JsonConvert.DeserializeObject<T>(json));
        }

        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            ((JsonBlobCache)cache).Insert(key, JsonConvert.SerializeObject(value), absoluteExpiration);
            return Observable.Return(Unit.Default);
        }

        /// <summary>Returns the cached object, or fetches, stores and returns it.</summary>
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            var json = ((JsonBlobCache)cache).Get(key);
            return json != null ? Observable.Return(JsonConvert.DeserializeObject<T>(json)) : FetchAndInsert().ToObservable();

            async Task<T> FetchAndInsert()
            {
                var value = await fetchFunc();
                await cache.InsertObject(key, value, absoluteExpiration);
                return value;
            }
        }
    }

    class JsonBlobCache : ISecureBlobCache
    {
        class Entry
        {
            public string Json { get; set; }
            public DateTimeOffset? Expiration { get; set; }
        }

        readonly string _name;
        readonly Dictionary<string, Entry> _memory = new Dictionary<string, Entry>();

        public JsonBlobCache(string name) => _name = name;

        string FilePath => Path.Combine(FileSystem.AppDataDirectory, $"blobs-{_name}.json");

        public string Get(string key)
        {
            lock (_memory)
            {
                var entries = Load();
                if (!entries.TryGetValue(key, out var entry))
                    return null;
                if (entry.Expiration <= DateTimeOffset.Now)
                {
                    entries.Remove(key);
                    Save(entries);
                    return null;
                }
                return entry.Json;
            }
        }

        public void Insert(string key, string json, DateTimeOffset? expiration)
        {
            lock (_memory)
            {
                var entries = Load();
                entries[key] = new Entry { Json = json, Expiration = expiration };
                Save(entries);
            }
        }

        public IObservable<Unit> Invalidate(string key)
        {
            lock (_memory)
            {
                var entries = Load();
                if (entries.Remove(key))
                    Save(entries);
            }
            return Observable.Return(Unit.Default);
        }

        /// <summary>Every change is already written.</summary>
        public IObservable<Unit> Flush() => Observable.Return(Unit.Default);

        Dictionary<string, Entry> Load()
        {
            if (_name == null)
                return _memory;
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(FilePath))
                : new Dictionary<string, Entry>();
        }

        void Save(Dictionary<string, Entry> entries)
        {
            if (_name != null)
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(entries, Formatting.Indented));
        }
    }
}
