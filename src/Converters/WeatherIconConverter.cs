/*
 * One-way converter that treats the value's string form as a URL. It returns the name
 * "AppIcon-stg" when that string is null or whitespace; otherwise it cuts out the last path
 * segment and writes it to the console.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MELLERIX.Converters
{
    public class WeatherIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var defaultIcon = "AppIcon-stg";
            var url = value?.ToString();

            if (string.IsNullOrWhiteSpace(url))
            {
                return defaultIcon;
            }

            // For "a/b/sun.png?x=1" the last '/' is at 3 and '?' is at 11, so the slice is
            // "sun.png". A '?' before the last slash is ignored, and the slice then runs to the
            // end of the string.
            var start = url.Length;
            var end = url.LastIndexOf('/');
            if (url.IndexOf('?') > end)
            {
                start = url.IndexOf('?');
            }
            var icon = url.Substring(end+ 1, start - end - 1);
            Console.WriteLine(">>> User icon: "+ icon + " for "+ url);
            return ImageSource.FromFile(null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
