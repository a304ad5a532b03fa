/*
 * Prism pub-sub events carrying alerts with a location, cache updates, push payloads and a tab
 * index.
 */
using Prism.Events;
using MELLERIX.Models;

#nullable enable
namespace MELLERIX.Models
{
    public class AlertsReceivedEvent : PubSubEvent<Alert[]>
    {
        public Location? Location { get; set; }
    }

    public class CacheUpdatedEvent : PubSubEvent { }
    public class PushNotificationReceived : PubSubEvent<string?> { }
    public class SelectTabAtEvent : PubSubEvent<int> { }
}
