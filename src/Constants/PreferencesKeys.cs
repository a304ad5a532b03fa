/*
 * Keys for stored user preferences: the app theme, the first-launch flag, the last app version,
 * how long posts are kept, and push-notification switches overall and per source (new blog,
 * Mellerix, NWS).
 */
namespace MELLERIX.Constants
{
    public static class PreferencesKeys
    {
        public const string AppTheme = "app_theme";
        public const string IsFirstLaunch = "is_first_launch";
        public const string LastAppVersion = "last_app_version";
        public const string PostsHistoryPeriod = "posts_history_period";
        public const string KeepPostsForKey = "keep_posts_for_key";
        public const string PushNotifications = "push_notifications";
        public const string NewBlogNotification = "new_blog_notification";
        public const string MellerixNotification = "mellerix_notification";
        public const string NwsNotification = "nws_notification";
    }
}
