/*
 * Code-behind for the news detail page; it only loads its compiled XAML, and the view model is
 * paired with it at registration.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsDetailPage : ContentPage
    {
        public NewsDetailPage()
        {
            InitializeComponent();
        }
    }
}
