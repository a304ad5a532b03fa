/*
 * Reads and writes CacheEntry rows by key through the shared IDatabase. The constructor creates
 * the table, so every later call can assume it exists. AddOrUpdate first looks the key up, then
 * updates or inserts.
 */
using System.Collections.Generic;
using MELLERIX.Models;

namespace MELLERIX.Data
{
    /// <summary>
    /// Cache entries in the CacheEntry table of the database.
    /// </summary>
    public class CacheRepository : ICacheRepository
    {
        private readonly IDatabase _database;

        public CacheRepository(IDatabase database)
        {
            _database = database;
            _database.CreateTable<CacheEntry>();
        }

        public IList<CacheEntry> GetAll() => _database.All<CacheEntry>();

        public CacheEntry Get(string key) => _database.FindWithQuery<CacheEntry>("SELECT * FROM CacheEntry WHERE Key = ?", key);

        public int AddOrUpdate(CacheEntry entry)
        {
            // Takes two database calls, a SELECT by key and then Update or Insert; the int
            // returned is whatever that call returns.
            return Exists(entry.Key) ? _database.Update(entry, typeof(CacheEntry)) : _database.Insert(entry, typeof(CacheEntry));
        }

        public bool Exists(string key) => Get(key) != null;

        public void Remove(params string[] keys)
        {
            foreach (var key in keys)
                _database.Query<CacheEntry>("DELETE FROM CacheEntry WHERE Key = ?", key);
        }

        public void Clear() => _database.Query<CacheEntry>("DELETE FROM CacheEntry");

        /// <summary>
        /// Within this class, only the constructor creates the table, so after Destroy the other
        /// methods need a new repository.
        /// </summary>
        public void Destroy() => _database.DropTable<CacheEntry>();
    }
}
