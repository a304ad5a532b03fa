// Stand-in for Microsoft.AppCenter.Analytics (the analytics service): each event is kept where a run can read it, and printed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        private static readonly List<(string Name, IDictionary<string, string> Properties)> sent = new List<(string, IDictionary<string, string>)>();

        public static IReadOnlyList<(string Name, IDictionary<string, string> Properties)> SentEvents
        {
            get { lock (sent) return sent.ToArray(); }
        }

        /// <summary>
        /// App Center queues events for upload; this stub only keeps them in memory and prints
        /// them.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (sent)
                sent.Add((name, properties));
            Console.WriteLine($"analytics: {name} {Format(properties)}");
        }

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null ? string.Empty : string.Join(",", properties.Select(p => $"{p.Key}={p.Value}"));

        internal static void Reset()
        {
            lock (sent)
                sent.Clear();
        }
    }
}
