/*
 * A rounded-panel row control that exposes text, detail, icon and command as bindable properties,
 * so pages can set or bind them in XAML. Each CLR property just forwards to GetValue/SetValue on
 * its static BindableProperty, which stores the value and raises change notifications.
 */
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MELLERIX.Controls
{
    public partial class MellerixTextCell : PancakeView
    {
        /// <summary>
        /// All five properties default to two-way binding, so bindings write changes back to their
        /// source without setting Mode. Text defaults to null, while Detail defaults to an empty
        /// string.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(MellerixTextCell), null, BindingMode.TwoWay);
        public static BindableProperty DetailProperty = BindableProperty.Create("Detail", typeof(string), typeof(MellerixTextCell), "", BindingMode.TwoWay);
        /// <summary>
        /// The default icon is created once, when the type initializes, and every instance that
        /// leaves Icon unset shares it.
        /// </summary>
        public static BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(ImageSource), typeof(MellerixTextCell), ImageSource.FromResource("chevron"), BindingMode.TwoWay);
        public static BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(MellerixTextCell), null, BindingMode.TwoWay);
        public static BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter", typeof(object), typeof(MellerixTextCell), null, BindingMode.TwoWay);
        

        public string Text
        {
            get => (string)GetValue(MellerixTextCell.TextProperty);
            set => SetValue(MellerixTextCell.TextProperty, value);
        }
        
        public string Detail
        {
            get => (string)GetValue(MellerixTextCell.DetailProperty);
            set => SetValue(MellerixTextCell.DetailProperty, value);
        }
        
        public ImageSource Icon
        {
            get => (ImageSource)GetValue(MellerixTextCell.IconProperty);
            set => SetValue(MellerixTextCell.IconProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(MellerixTextCell.CommandProperty);
            set => SetValue(MellerixTextCell.CommandProperty, value);
        }

        public object CommandParameter
        {
            // No cast is needed because the parameter may be any object, including null.
            get => GetValue(MellerixTextCell.CommandParameterProperty);
            set => SetValue(MellerixTextCell.CommandParameterProperty, value);
        }

        public MellerixTextCell()
        {
            // Builds the children declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
