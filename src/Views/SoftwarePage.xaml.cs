using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SoftwarePage : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:SoftwarePage"/> class.
        /// </summary>
        public SoftwarePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clearing the selection removes the row highlight and lets the same row fire again when
        /// tapped.
        /// </summary>
        void ListView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
