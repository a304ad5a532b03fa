/*
 * Groups an in-memory cache and a device cache behind one service; both stay replaceable through
 * their public setters.
 */
using System;

namespace MELLERIX.Services
{
    public class CacheService : ICacheService
    {
        public IMemoryCache Memory { get; set; }
        public IDeviceCache Device { get; set; }

        public CacheService(IMemoryCache memoryCache, IDeviceCache deviceCache)
        {
            Memory = memoryCache;
            Device = deviceCache;
        }
    }
}
