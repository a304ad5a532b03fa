/*
 * Reuses DeviceCache's expiry, JSON and GetOrFetch logic over a private dictionary-backed
 * repository, so entries live only as long as this object. Each instance builds its own
 * repository, so two MemoryCache instances never share entries.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using MELLERIX.Models;

namespace MELLERIX.Services
{
    /// <summary>
    /// The device cache's rules over entries held in memory.
    /// </summary>
    public class MemoryCache : DeviceCache, IMemoryCache
    {
        public MemoryCache() : base(new MemoryRepository())
        {
        }

        private class MemoryRepository : ICacheRepository
        {
            private readonly ConcurrentDictionary<string, CacheEntry> _entries = new ConcurrentDictionary<string, CacheEntry>();

            /// <summary>
            /// Values gives a snapshot, so later changes do not alter the returned list.
            /// </summary>
            public IList<CacheEntry> GetAll() => _entries.Values.ToList();

            public CacheEntry Get(string key) => _entries.TryGetValue(key, out var entry) ? entry : null;

            /// <summary>
            /// Stores the entry object itself and overwrites by key; it always returns 1.
            /// </summary>
            public int AddOrUpdate(CacheEntry entry)
            {
                _entries[entry.Key] = entry;
                return 1;
            }

            public bool Exists(string key) => _entries.ContainsKey(key);

            public void Remove(params string[] keys)
            {
                foreach (var key in keys)
                    _entries.TryRemove(key, out _);
            }

            public void Clear() => _entries.Clear();

            /// <summary>
            /// Only empties the dictionary, so the cache stays usable afterwards.
            /// </summary>
            public void Destroy() => _entries.Clear();
        }
    }
}
