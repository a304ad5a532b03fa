/*
 * Backs each public property of the bar with a bindable property, so a page's XAML can bind the
 * title, both icons and both commands. Each property is a plain GetValue/SetValue wrapper with no
 * default value or change callback, so an icon or command that is not set stays null.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace MELLERIX.Controls
{
    /// <summary>
    /// A page's top bar: a title between an optional left and right icon, each running its command
    /// when tapped.
    /// </summary>
    public partial class MellerixAppBar : Grid
    {
        /// <summary>
        /// The name given must match the CLR property name, or XAML bindings to Title will not find
        /// it.
        /// </summary>
        public static BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(MellerixAppBar));
        public static BindableProperty LeftIconProperty = BindableProperty.Create(nameof(LeftIcon), typeof(ImageSource), typeof(MellerixAppBar));
        public static BindableProperty LeftCommandProperty = BindableProperty.Create(nameof(LeftCommand), typeof(ICommand), typeof(MellerixAppBar));
        public static BindableProperty RightIconProperty = BindableProperty.Create(nameof(RightIcon), typeof(ImageSource), typeof(MellerixAppBar));
        public static BindableProperty RightCommandProperty = BindableProperty.Create(nameof(RightCommand), typeof(ICommand), typeof(MellerixAppBar));

        /// <summary>
        /// InitializeComponent loads the matching XAML and must run before any child element is
        /// touched.
        /// </summary>
        public MellerixAppBar()
        {
            InitializeComponent();
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ImageSource LeftIcon
        {
            get => (ImageSource)GetValue(LeftIconProperty);
            set => SetValue(LeftIconProperty, value);
        }

        /// <summary>
        /// No fallback is given here, so an unbound command reads as null.
        /// </summary>
        public ICommand LeftCommand
        {
            get => (ICommand)GetValue(LeftCommandProperty);
            set => SetValue(LeftCommandProperty, value);
        }

        public ImageSource RightIcon
        {
            get => (ImageSource)GetValue(RightIconProperty);
            set => SetValue(RightIconProperty, value);
        }

        public ICommand RightCommand
        {
            get => (ICommand)GetValue(RightCommandProperty);
            set => SetValue(RightCommandProperty, value);
        }
    }
}
