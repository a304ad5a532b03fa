using System.Collections.Generic;

namespace MELLERIX.Models
{
    /// <summary>
    /// Repository for storing general cache values.
    /// </summary>
    public interface ICacheRepository
    {
        /// <summary>
        /// Entries are addressed by string key.
        /// </summary>
        IList<CacheEntry> GetAll();
        CacheEntry Get(string key);

        int AddOrUpdate(CacheEntry entry);

        bool Exists(string key);
        /// <summary>
        /// Accepts several keys in one call.
        /// </summary>
        void Remove(params string[] keys);
        void Clear();
        void Destroy();
    }
}
