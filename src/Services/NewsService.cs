/*
 * Loads news items from a remote feed and keeps a local copy in the device cache. GetNews parses
 * the downloaded stream and hands the items to UpdateCache, falling back to the cached list, or an
 * empty one, when anything throws. A positive keep_posts_for_key preference turns the cache into a
 * merged history trimmed by age; otherwise each fetch replaces it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MELLERIX.Helpers;
using MELLERIX.Models;

namespace MELLERIX.Services
{
    public class NewsService : INewsService
    {
        private readonly IApiService _apiService;
        private readonly ICacheService _cacheService;
        private readonly IEssentialsService _essentialsService;

        public NewsService(IApiService apiService, ICacheService cacheService, IEssentialsService essentialsService)
        {
            _apiService = apiService;
            _cacheService = cacheService;
            _essentialsService = essentialsService;
        }

        public async Task<IEnumerable<FeedItem>> GetNews()
        {
            try
            {
                Stream result = await _apiService.GetStream("https://weather-news.example/feed/");
                // A null stream returns null without consulting the cache, unlike the exception
                // path below.
                if (result is null)
                {
                    return null;
                }

                IEnumerable<FeedItem> feedItems = await FeedParser.ParseNews<FeedItem>(result);

                UpdateCache(feedItems);

                return feedItems;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                if (_cacheService.Device.Exists("news_items_key"))
                {
                    return _cacheService.Device.GetObject<List<FeedItem>>("news_items_key");
                }
                return new List<FeedItem>();
            }
        }

        private void UpdateCache(IEnumerable<FeedItem> feedItems)
        {
            int keepPostsFor = (int)_essentialsService.GetPreference("keep_posts_for_key", 0);
            // The preference is in days; zero or less means no expiry, represented by
            // TimeSpan.MaxValue.
            TimeSpan expiry = keepPostsFor > 0 ? new TimeSpan(keepPostsFor, 0, 0, 0) : TimeSpan.MaxValue;
            if (!_cacheService.Device.Exists("news_items_key"))
            {
                _cacheService.Device.AddOrUpdateValue("news_items_key", feedItems);
            }
            else if (expiry == TimeSpan.MaxValue)
            {
                // With no expiry the cache is simply replaced by the latest fetch, so older posts
                // are not kept.
                _cacheService.Device.Remove("news_items_key");
                _cacheService.Device.AddOrUpdateValue("news_items_key", feedItems);
            }
            else
            {
                List<FeedItem> localPosts = _cacheService.Device.GetObject<List<FeedItem>>("news_items_key");

                foreach (FeedItem item in feedItems)
                {
                    // Items are matched by PubId: an unchanged PublicationDate keeps the cached
                    // copy, a different one replaces it, and new ids are appended.
                    var existingItem = localPosts.FirstOrDefault(p => p.PubId == item.PubId);
                    if (existingItem != null)
                    {
                        if (existingItem.PublicationDate == item.PublicationDate)
                        {
                            continue;
                        }
                        localPosts.Remove(existingItem);
                    }
                    localPosts.Add(item);
                }

                // Trimming happens after the merge, so a freshly fetched post is dropped if it is
                // already older than the limit.
                localPosts.RemoveAll(item => IsExpired(item, expiry));

                localPosts.Sort(new FeedItemComparer());
                _cacheService.Device.AddOrUpdateValue("news_items_key", localPosts);
            }
        }

        internal bool IsExpired(FeedItem post, TimeSpan expiry)
        {
            if (expiry == TimeSpan.MaxValue)
            {
                return false;
            }
            // Compares fractional days against whole days: with a 7-day limit, a post 7.2 days old
            // is expired while one 6.9 days old is kept.
            return DateTimeOffset.Now.Subtract(post.PublicationDate).TotalDays > expiry.Days;
        }
    }
}
