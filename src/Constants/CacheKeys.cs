/*
 * Cache key strings; those whose names end in a digit are composite-format templates whose {0} is
 * filled in, so formatting WeatherInfoByCity0 with Houston gives "weather_Houston". Every key's
 * text must stay distinct, since two keys with equal text would address the same cached item.
 */
namespace MELLERIX.Constants
{
    public static class CacheKeys
    {
        public const string FloodScaleStages = "flood-scale-stages";
        public const string AvailableLocations = "available_locations";
        /// <summary>
        /// Has the same text as AppConstants.NewsItemsKey, so both constants address one cache
        /// entry.
        /// </summary>
        public const string NewsItemsKey = @"news_items_key";
        public const string NewsItemById0 = @"news_item_{0}";
        public const string Latest3NewsItemIds = @"latest_3_news_item_ids";
        // Key for weather by city, like Houston
        public const string WeatherInfoByCity0 = @"weather_{0}";
        public const string WeatherMaxByGridUrl0 = @"max_{0}";
        public const string WeatherMinByGridUrl0 = @"min_{0}";
        public const string LatestAfdForLocation0 = @"afd_location_{0}";
        public const string CurrentLocation = @"current_location";
        public const string LocationInfo0 = @"location_info_{0}";
        public const string HourlyByCity0 = @"city_{0}_hourly";
        public const string WeeklyByCity0 = @"city_{0}_weekly";
        public const string KeepPostsForDaysOptions = @"keep_post_days_options";
        public const string LastRefreshed = @"last_refreshed";
        public const string WeekForecast0 = @"week_forecast_{0}";
        /// <summary>
        /// Unlike the templated keys this one is fixed and takes no argument.
        /// </summary>
        public const string LatestAFDProductIdForHGX = "hgx_afd_product_id";
    }
}
