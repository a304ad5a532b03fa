// Stand-in for Prism.Core (not served here): the event aggregator, publishing synchronously on the publisher's thread.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var existing))
                    _events[typeof(TEvent)] = existing = new TEvent();
                return (TEvent)existing;
            }
        }
    }

    public abstract class EventBase
    {
        private readonly List<Delegate> _subscriptions = new List<Delegate>();

        private protected void AddSubscription(Delegate action)
        {
            lock (_subscriptions)
                _subscriptions.Add(action);
        }

        // A copy, so subscribers may subscribe while a publish runs.
        private protected Delegate[] GetSubscriptions()
        {
            lock (_subscriptions)
                return _subscriptions.ToArray();
        }
    }

    public class PubSubEvent : EventBase
    {
        /// <summary>
        /// Prism returns a SubscriptionToken and by default holds the subscriber weakly; this stub
        /// returns nothing and keeps a strong reference with no way to unsubscribe.
        /// </summary>
        public void Subscribe(Action action) => AddSubscription(action);

        public void Publish()
        {
            foreach (Action action in GetSubscriptions())
                action();
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) => AddSubscription(action);

        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in GetSubscriptions())
                action(payload);
        }
    }
}
