// Stand-in for Xamarin.CommunityToolkit (not served here): the host's view of what the toolkit shows instead of a screen.
using System.Collections.Generic;
using Xamarin.CommunityToolkit.UI.Views;

namespace Xamarin.CommunityToolkit
{
    public static class Headless
    {
        static readonly List<string> toasts = new List<string>();

        // The popup shown now; null once it is dismissed.
        public static Popup ShownPopup { get; internal set; }

        public static IReadOnlyList<string> Toasts => toasts;

        internal static void AddToast(string message)
        {
            lock (toasts)
                toasts.Add(message);
        }

        public static void Reset()
        {
            ShownPopup = null;
            lock (toasts)
                toasts.Clear();
        }
    }
}
