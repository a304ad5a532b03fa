namespace MELLERIX.Services
{
    /// <summary>
    /// Defines methods needed to manage in memory and on device caching.
    /// </summary>
    public interface ICacheService
    {
        /// <summary>
        /// The two tiers are exposed separately; nothing in this interface keeps them in step.
        /// </summary>
        IMemoryCache Memory { get; set; }
        IDeviceCache Device { get; set; }
    }
}
