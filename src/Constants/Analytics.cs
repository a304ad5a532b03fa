/*
 * String constants naming analytics events: page and post visits, city and notification-preference
 * choices, and push notifications received, opened or dismissed, plus Error, Warning and Info
 * levels. Being const, their values are compiled into each caller.
 */
namespace MELLERIX.Constants
{
    public static class Analytics
    {
        public const string PageVisit = "Page visits";
        public const string PostVisit = "Post visits";
        public const string CitySelected = "City Selected";
        public const string NotificationPrefSet = "Notification Preference Set";
        public const string PushNotificationReceived = "Push Notification Received";
        public const string PushNotificationOpened = "Push Notification Opened";
        public const string PushNotificationDismissed = "Push Notification Dismissed";
        public const string Error = "Error";
        public const string Warning = "Warning";
        public const string Info = "Info";
    }
}
