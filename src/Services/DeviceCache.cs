/*
 * Keeps a key-value cache over an ICacheRepository. Save stamps each entry with its creation time
 * and lifetime before storing it. Find, which every read passes through, checks that lifetime and
 * deletes stale entries as it goes. Objects round-trip through Newtonsoft JSON, so GetObject<T>
 * needs a type the stored JSON fits, while byte arrays skip JSON. GetOrFetch combines these into
 * read-through caching.
 */
using System;
using System.Threading.Tasks;
using MELLERIX.Models;
using Newtonsoft.Json;

namespace MELLERIX.Services
{
    /// <summary>
    /// Values are kept as JSON text and byte arrays as blobs; an entry expires ExpiresIn after
    /// CreatedAt, 30 days unless another period is given.
    /// </summary>
    public class DeviceCache : IDeviceCache
    {
        private static readonly TimeSpan DefaultExpiry = TimeSpan.FromDays(30);
        private readonly ICacheRepository _repository;

        public DeviceCache(ICacheRepository repository)
        {
            _repository = repository;
        }

        public bool Exists(string key) => Find(key) != null;

        public void Remove(params string[] keys)
        {
            // Calling Remove with no keys, or with null, clears the whole cache rather than doing
            // nothing.
            if (keys == null || keys.Length == 0)
                Clear();
            else
                _repository.Remove(keys);
        }

        public void Clear() => _repository.Clear();

        public string GetValue(string key) => Find(key)?.Value;

        public T GetObject<T>(string key)
        {
            var value = GetValue(key);
            // A missing or expired key gives default(T), such as 0 for int, which looks the same
            // as a stored zero.
            return value == null ? default : JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// Returns only the blob, which is null for an entry saved as a JSON value.
        /// </summary>
        public byte[] GetObject(string key) => Find(key)?.Blob;

        public void AddOrUpdateValue(string key, object value, TimeSpan? expiryPeriod = default)
        {
            // A null value is stored as the JSON text null, so the entry exists and later reads
            // return default.
            Save(new CacheEntry { Key = key, Value = JsonConvert.SerializeObject(value) }, expiryPeriod);
        }

        public void AddOrUpdateValue(string key, byte[] blob, TimeSpan? expiryPeriod = default)
        {
            Save(new CacheEntry { Key = key, Blob = blob }, expiryPeriod);
        }

        public async ValueTask<T> GetOrFetch<T>(string key, Func<Task<T>> func, TimeSpan? expiryPeriod = default)
        {
            // Any live entry, even one holding null, skips func; only a missing or expired key
            // fetches.
            if (Exists(key))
                return GetObject<T>(key);

            // If func throws, nothing is cached and the exception reaches the caller.
            var value = await func();
            AddOrUpdateValue(key, value, expiryPeriod);
            return value;
        }

        public void Dispose()
        {
        }

        private void Save(CacheEntry entry, TimeSpan? expiryPeriod)
        {
            entry.CreatedAt = DateTime.UtcNow;
            // A null period falls back to 30 days, so every entry saved through this class has an
            // expiry.
            entry.ExpiresIn = expiryPeriod ?? DefaultExpiry;
            _repository.AddOrUpdate(entry);
        }

        /// <summary>
        /// An expired entry is removed and reads as missing.
        /// </summary>
        private CacheEntry Find(string key)
        {
            var entry = _repository.Get(key);
            // Example: an entry created at 10:00 with ExpiresIn of one hour and read at 11:01 is
            // 61 minutes old, more than 60, so it is deleted and null is returned. At exactly
            // 11:00 the strict comparison keeps it. Both times are UTC, so the device's time zone
            // does not matter.
            if (entry?.ExpiresIn != null && DateTime.UtcNow - entry.CreatedAt > entry.ExpiresIn)
            {
                _repository.Remove(key);
                return null;
            }
            return entry;
        }
    }
}
