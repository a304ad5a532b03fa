/*
 * App-wide constants: the display name, a default retry count of 3, the JSON-LD content type, a
 * stylesheet link tag for default.css, and keys for post parameters.
 */
namespace MELLERIX.Constants
{
    public static class AppConstants
    {
        public const string AppName = "Bayou Forecast";
        public const int DefaultGetRetryCount = 3;
        public const string ContentTypeJson = @"application/ld+json";
        /// <summary>
        /// Same text as CacheKeys.NewsItemsKey, so both name one entry.
        /// </summary>
        public const string NewsItemsKey = @"news_items_key";
        public const string CssSheetLink = @"<link href=""default.css"" rel=""stylesheet"" type=""text/css"" />";
        public const string PostId = "post_id";
        public const string PostBody = "body";
        public const string PostTitle = "title";
        public const string PostMessage = "message";
    }
}
