/*
 * Gives a PancakeView card two bindable string properties, Text and Value, so a page can bind a
 * setting's label and current value; both are null until set.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MELLERIX.Controls
{
    /// <summary>
    /// A card showing a setting's name and its current value.
    /// </summary>
    public partial class MellerixValueCell : PancakeView
    {
        /// <summary>
        /// Each name passed must equal the CLR property name for bindings to resolve.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MellerixValueCell));
        public static BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(MellerixValueCell));

        public MellerixValueCell()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }
}
