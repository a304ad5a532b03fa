// Stand-in for Microsoft.AppCenter (the analytics service's start): records the secret and the services started.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string AppSecret { get; private set; }

        public static Type[] Services { get; private set; } = new Type[0];

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            Services = services;
        }

        // Host hook: forget the start and everything sent.
        public static void Reset()
        {
            AppSecret = null;
            Services = new Type[0];
            Analytics.Analytics.Reset();
            Crashes.Crashes.Reset();
        }
    }
}
