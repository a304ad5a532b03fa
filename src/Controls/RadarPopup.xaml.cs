/*
 * A Community Toolkit popup that exposes a bindable image Source, with its layout loaded from
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELLERIX.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RadarPopup : Xamarin.CommunityToolkit.UI.Views.Popup
    {
        /// <summary>
        /// Defaults to null; one-way binding pushes source changes into the popup only.
        /// </summary>
        public static BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(RadarPopup), null, BindingMode.OneWay);
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        public RadarPopup() => InitializeComponent();
    }
}
