/*
 * Code-behind for a XAML page whose two tap handlers each open a fixed web address through the
 * Xamarin.Essentials Launcher.
 */
namespace MELLERIX.Views
{
    using System;

    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
        
        void ZalnotiaDalrelix_Tapped(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns immediately.
            Launcher.OpenAsync("https://www.jordanellery.example");
        }

        void MELLERIX_Tapped(object sender, EventArgs e)
        {
            Launcher.OpenAsync("https://www.baylineforecast.example");
        }
    }
}
