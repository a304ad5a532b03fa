// Stand-in for Microsoft.AppCenter.Crashes (the crash reporting service): each reported error is kept where a run can read it, and printed.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        private static readonly List<(Exception Exception, IDictionary<string, string> Properties)> sent = new List<(Exception, IDictionary<string, string>)>();

        public static IReadOnlyList<(Exception Exception, IDictionary<string, string> Properties)> SentErrors
        {
            get { lock (sent) return sent.ToArray(); }
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (sent)
                sent.Add((exception, properties));
            Console.WriteLine($"crash: {exception.Message} {Analytics.Analytics.Format(properties)}");
        }

        internal static void Reset()
        {
            lock (sent)
                sent.Clear();
        }
    }
}
