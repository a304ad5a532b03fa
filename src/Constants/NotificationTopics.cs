/*
 * Topic identifier strings for push notifications, one each for general, development, new posts,
 * Mellerix alerts and NWS alerts.
 */
namespace MELLERIX.Constants
{
    public static class NotificationTopics
    {
        public const string General = "general";
        public const string Dev = "general_dev";
        public const string NewPosts = "new_posts";
        public const string MellerixAlerts = "mellerix_alerts";
        public const string NwsAlerts = "nws_alerts";
    }
}
