/*
 * SQLite row for one cached item: a unique text key, a text or byte payload, a creation time and
 * an optional lifetime.
 */
using System;
using SQLite;

namespace MELLERIX.Models
{
    public class CacheEntry
    {
        [PrimaryKey, Unique]
        public string Key { get; set; }

        public string Value { get; set; }
        public byte[] Blob { get; set; }

        [NotNull]
        public DateTime CreatedAt { get; set; }

        public TimeSpan? ExpiresIn { get; set; }
    }
}
