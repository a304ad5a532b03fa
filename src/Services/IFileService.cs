/*
 * Supplies file paths for the CSS stylesheet and the cache.
 */
namespace MELLERIX.Services
{
    public interface IFileService
    {
        string GetCssFilePath();
        string GetCacheFilePath();
    }
}
