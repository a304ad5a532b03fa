namespace MELLERIX.Services
{
    /// <summary>
    /// Cache kept on the device across starts.
    /// </summary>
    public interface IDeviceCache : ICache
    {
    }
}
