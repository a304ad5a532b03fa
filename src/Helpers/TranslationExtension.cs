/*
 * XAML markup extension that returns the en_us resource string for the key in Text under the
 * current culture. It returns the key itself when no entry exists, or an empty string when Text is
 * null.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Resources;
using System.Globalization;
using System;

namespace MELLERIX.Helpers
{
    [ContentProperty(nameof(Text))]
    public class TranslationExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            var result = Localization.en_us.ResourceManager.GetString(Text, CultureInfo.CurrentCulture);
            if (result == null)
                return Text;
            return result;
        }
    }
}
