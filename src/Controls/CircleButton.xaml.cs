/*
 * Code-behind for a round button built on a Grid; it exposes Icon and Command as bindable
 * properties so XAML bindings and styles can set them, and the markup loaded by
 * InitializeComponent uses them.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace MELLERIX.Controls
{
    public partial class CircleButton : Grid
    {
        public CircleButton()
        {
            InitializeComponent();
        }

        public static BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(CircleButton));
        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public static BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CircleButton));
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
