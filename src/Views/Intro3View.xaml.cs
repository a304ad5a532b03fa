/*
 * Code-behind for a StackLayout whose layout is declared in build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Intro3View : StackLayout
    {
        public Intro3View()
        {
            // Creates the XAML-declared children; they are unavailable before this call.
            InitializeComponent();
        }
    }
}
