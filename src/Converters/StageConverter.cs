/*
 * One-way value converter that returns true only for a Stage whose Scale is non-zero. Any other
 * value, including null or a non-Stage object, gives false, and converting back throws.
 */
using MELLERIX.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MELLERIX.Converters
{
    public class StageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Stage stage)
            {
                return stage.Scale != 0;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
