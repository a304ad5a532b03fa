namespace MELLERIX.Services
{
    /// <summary>
    /// Cache kept in memory for the life of the app.
    /// </summary>
    public interface IMemoryCache : ICache
    {
    }
}
