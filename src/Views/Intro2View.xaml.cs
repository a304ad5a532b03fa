/*
 * Code-behind for a layout whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELLERIX.Localization;

namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Intro2View : StackLayout
    {
        public Intro2View()
        {
            InitializeComponent();
        }
    }
}
