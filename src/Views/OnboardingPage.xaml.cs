/*
 * Steps an onboarding screen through three panels by switching their visibility on button taps,
 * and requests push-notification registration when the third panel appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;

namespace MELLERIX.Views
{
    public partial class OnboardingPage : ContentPage
    {
        public OnboardingPage()
        {
            InitializeComponent();

        }



        void PageNextTapped(object sender, EventArgs e)
        {

            Button button = (Button)sender;
            // The tapped button's AutomationId picks the panel; any other id changes nothing.
            switch (button.AutomationId)
            {

                case "GoToPage2":
                    Show(Page1, false);
                    Show(Page2, true);
                    Show(Page3, false);

                    break;

                case "GoToPage3":
                    Show(Page1, false);
                    Show(Page2, false);
                    Show(Page3, true);

                    // Runs on every tap of the third-panel button, not once.
                    CrossFirebasePushNotification.Current.RegisterForPushNotifications();
                    break;

            }
        }

        void Show(View page, bool show)
        {
            page.IsVisible = show;
        }
    }
}
