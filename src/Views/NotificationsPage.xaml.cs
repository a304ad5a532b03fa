/*
 * Counts calls to the switch handler and, on every seventh call since the last reveal, shows the
 * image; each call waits a second and then turns the switch back off.
 */
using MELLERIX.Controls;
using MELLERIX.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationsPage : ContentPage
    {
        int _katyCount;

        public NotificationsPage()
        {
            InitializeComponent();
        }

        async void EvacuateKatyValueChanged(object sender, ToggledEventArgs e)
        {
            await Task.Delay(1000);
            // Counter runs 0 to 6; the call that finds 6 resets it and shows the image.
            if (_katyCount == 6)
            {
                _katyCount = 0;
                UpdateGif(true);
            }
            else
            {
                _katyCount++;
            }
            ((MellerixSwitchCell)sender).Value = false;
        }

        void GifTapped(object sender, EventArgs e) => UpdateGif(false);

        void UpdateGif(bool show)
        {
            EvacuateKatyImage.Opacity = show ? 1 : 0;
            // Hidden image ignores input, so touches reach what lies beneath.
            EvacuateKatyImage.InputTransparent = !show;
        }
    }
}
