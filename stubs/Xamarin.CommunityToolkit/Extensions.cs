// Stand-in for Xamarin.CommunityToolkit (not served here): showing popups and toasts on a page, recorded in Headless.
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        // Completes with what the popup's Dismiss is given.
        public static async Task<T> ShowPopupAsync<T>(this Page page, Popup<T> popup)
        {
            var result = await popup.Show(page);
            return result is T value ? value : default;
        }
    }

    public static class VisualElementExtensions
    {
        // The toast is printed and recorded; the task completes at once.
        public static Task DisplayToastAsync(this Page page, string message, int durationMilliseconds)
        {
            Console.WriteLine($"toast: {message}");
            Headless.AddToast(message);
            return Task.CompletedTask;
        }
    }
}
