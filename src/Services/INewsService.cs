/*
 * Fetches news asynchronously as a sequence of FeedItem objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MELLERIX.Models;

namespace MELLERIX.Services
{
    public interface INewsService
    {
        Task<IEnumerable<FeedItem>> GetNews();
    }
}
