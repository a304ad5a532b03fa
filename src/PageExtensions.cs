using MELLERIX.Controls;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using ImTools;

namespace MELLERIX
{
    public static class PageExtensions
    {
        /// <summary>
        /// Displays a popup with a list of items in a manner compatible with Android 7.
        /// Maintains a consistent UI experience across different device platforms.
        /// </summary>
        /// <param name="page">The page on which to display the popup.</param>
        /// <param name="items">The items to be displayed in the popup.</param>
        /// <param name="width">The width of the popup.</param>
        /// <param name="height">The height of the popup.</param>
        /// <param name="horizontal">Horizontal layout options for positioning the popup.</param>
        /// <param name="vertical">Vertical layout options for positioning the popup.</param>
        /// <param name="anchor">Optional. The view to anchor the popup against.</param>
        /// <param name="title">Optional. The title of the action sheet for Android 7.</param>
        /// <param name="cancel">Optional. Text for the cancel button for Android 7.</param>
        /// <param name="destruction">Optional. Text for the destructive action button for Android 7.</param>
        /// <returns>The task that returns the index of the selected item, or -1 if no item is selected.</returns>
        public static async Task<int> ShowCompatiblePopup(this Page page, string[] items, double width, double height, LayoutOptions horizontal = default, LayoutOptions vertical = default, View anchor = null, string title = null, string cancel = null, string destruction = null)
        {
            // Only Android below major version 8 takes the action sheet path; every other platform
            // and version gets the sized popup.
            if (Device.RuntimePlatform == "Android" && Xamarin.Essentials.DeviceInfo.Version.Major < 8)
            {
                var selectedText = await page.DisplayActionSheet(title, cancel, destruction, items);
                // The action sheet returns the chosen text, so the position is found by searching
                // items; with duplicate entries this yields the first match, and cancel,
                // destruction or a dismissed sheet give -1.
                return ImTools.ArrayTools.IndexOf(items, selectedText);
            }

            var popup = new MellerixPickerPopup();
            popup.ItemsSource = items;
            // Width and height are taken as given, with no check for zero or negative values.
            popup.Size = new Size(width, height);
            popup.HorizontalOptions = horizontal;
            popup.VerticalOptions = vertical;

            // Without an anchor, the popup is placed by the horizontal and vertical options alone.
            if (anchor != null)
            {
                popup.Anchor = anchor;
            }

            return await page.ShowPopupAsync(popup);
        }
    }
}
