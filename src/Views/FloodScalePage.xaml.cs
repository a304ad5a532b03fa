/*
 * Code-behind for a page whose button opens a fixed web address outside the app through the
 * platform launcher.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class FloodScalePage : ContentPage
    {
        public FloodScalePage()
        {
            // XAML compilation is skipped for this page, so its markup is parsed here at run time.
            InitializeComponent();
        }

        private void Button_Clicked(object sender, System.EventArgs e)
        {
            Launcher.OpenAsync("https://forecast-blog.example/flood-scale/");
        }
    }
}
