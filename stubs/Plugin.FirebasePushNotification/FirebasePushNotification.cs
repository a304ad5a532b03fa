// Stand-in for Plugin.FirebasePushNotification (the push service): topics kept in memory; the host delivers pushes through Receive, Open and Dismiss.
using System;
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) => Data = data;

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data) => Data = data;

        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token) => Token = token;

        public string Token { get; }
    }

    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);
    public delegate void FirebasePushNotificationResponseEventHandler(object source, FirebasePushNotificationResponseEventArgs e);
    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);

    public interface IFirebasePushNotification
    {
        string[] SubscribedTopics { get; }

        void Subscribe(string topic);
        void Unsubscribe(string topic);
        void UnsubscribeAll();
        void RegisterForPushNotifications();

        event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
        event FirebasePushNotificationDataEventHandler OnNotificationDeleted;
        event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
    }

    public class FirebasePushNotificationManager : IFirebasePushNotification
    {
        private readonly List<string> topics = new List<string>();

        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
        public event FirebasePushNotificationDataEventHandler OnNotificationDeleted;
        /// <summary>
        /// Nothing in this stub raises OnTokenRefresh, while the plugin raises it when Firebase
        /// issues a token.
        /// </summary>
        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;

        // How many times the app asked to register with the service.
        public int RegisterCount { get; private set; }

        public string[] SubscribedTopics
        {
            get { lock (topics) return topics.ToArray(); }
        }

        /// <summary>
        /// The plugin subscribes the device to the topic with Firebase; this stub only adds it to a
        /// local list.
        /// </summary>
        public void Subscribe(string topic)
        {
            Console.WriteLine($"push: subscribe {topic}");
            lock (topics)
                if (!topics.Contains(topic))
                    topics.Add(topic);
        }

        public void Unsubscribe(string topic)
        {
            Console.WriteLine($"push: unsubscribe {topic}");
            lock (topics)
                topics.Remove(topic);
        }

        public void UnsubscribeAll()
        {
            Console.WriteLine("push: unsubscribe all");
            lock (topics)
                topics.Clear();
        }

        /// <summary>
        /// The plugin requests permission and registers with Firebase for a token; this stub only
        /// counts the call.
        /// </summary>
        public void RegisterForPushNotifications()
        {
            Console.WriteLine("push: register");
            lock (topics)
                RegisterCount++;
        }

        // Host hooks: the service delivers a push, the user taps it, the user dismisses it.
        public void Receive(IDictionary<string, object> data) => OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));

        public void Open(IDictionary<string, object> data) => OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data));

        public void Dismiss(IDictionary<string, object> data) => OnNotificationDeleted?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));
    }

    public static class CrossFirebasePushNotification
    {
        private static FirebasePushNotificationManager current = new FirebasePushNotificationManager();

        public static IFirebasePushNotification Current => current;

        // The implementation behind Current, for the host's hooks.
        public static FirebasePushNotificationManager Manager => current;

        // Host hook: a fresh service with no topics and no listeners.
        public static FirebasePushNotificationManager Reset() => current = new FirebasePushNotificationManager();
    }
}
