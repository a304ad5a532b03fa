using System;
using System.Threading.Tasks;

namespace MELLERIX.Services
{
    /// <summary>
    /// Cache interface
    /// </summary>
    public interface ICache: IDisposable
    {
        /// <summary>
        ///     Checks if cache contains the given key
        /// </summary>
        /// <param name="key">identifier for cache item</param>
        /// <returns>True if exists, false otherwise</returns>
        bool Exists(string key);

        /// <summary>
        ///     Clears cache items, or destroys the cache to remove items
        /// </summary>
        /// <param name="keys">optional, pass a list of keys to clear out, otherwise cache will be emptied</param>
        void Remove(params string[] keys);

        /// <summary>
        ///     Clears cache within repository, for both in memory and on device.
        /// </summary>
        void Clear();

        /// <summary>
        ///     Gets a string value from the cache if present, returns null otherwise
        /// </summary>
        /// <param name="key">identifier for cache item</param>
        /// <returns>string value if present, null otherwise</returns>
        string GetValue(string key);

        /// <summary>
        ///     Gets an object value from the cache if present, returns null otherwise
        /// </summary>
        /// <param name="key">identifier for cache item</param>
        /// <returns>Object if present, null otherwise</returns>
        T GetObject<T>(string key);
        /// <summary>
        /// Returns the raw bytes stored under key.
        /// </summary>
        byte[] GetObject(string key);

        /// <summary>
        ///     Adds or updates a cache item that is a string. Internally it will serialize the data using the implemented
        ///     serializer.
        /// </summary>
        /// <param name="key">identifier for cache item</param>
        /// <param name="value">The string to save</param>
        /// <param name="expiryPeriod">When the cache item should expire, default to 30 days.</param>
        void AddOrUpdateValue(string key, object value,TimeSpan? expiryPeriod=default);
        /// <summary>
        /// A byte[] argument binds to this overload rather than the object one, since byte[] is the
        /// more specific type.
        /// </summary>
        void AddOrUpdateValue(string key, byte[] blob, TimeSpan? expiryPeriod = default);
        
        /// <summary>
        /// Gets a cached value or invokes a function that will return back the object
        /// </summary>
        /// <param name="key">identifier for cache item</param>
        /// <param name="func">Function to invoke if the cached item does not exist</param>
        /// <param name="expiryPeriod">When the cache item should expire, default to 30 days.</param>
        /// <typeparam name="T">Object type to cache</typeparam>
        /// <returns>Cached item or fresh data from function provided.</returns>
        ValueTask<T> GetOrFetch<T>(string key, Func<Task<T>> func, TimeSpan? expiryPeriod=default);
    }
}
