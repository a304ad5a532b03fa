using System;
using System.Linq;
using Prism.Navigation.Xaml;
using MELLERIX.Controls;
using MELLERIX.Localization;
using MELLERIX.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Cached view model, refreshed whenever the binding context changes.
        /// </summary>
        private SettingsPageViewModel _vm;

        public SettingsPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The `as` cast leaves _vm null when the context is any other type.
            _vm = BindingContext as SettingsPageViewModel;
        }

        private async void KeepPostsFor_Tapped(object sender, EventArgs e)
        {
            // With only one option there is nothing to choose, so no popup is shown.
            if (_vm.KeepPostForOptions.Count == 1) return;

            var options = _vm.KeepPostForOptions.Keys.ToArray();
            // The popup is 200 wide and 48 tall per option, so three options give a height of 144.
            var selectedOption = await Application.Current.MainPage.ShowCompatiblePopup(options, 200, options.Count() * 48, LayoutOptions.End, LayoutOptions.Center);
            // A negative index means nothing was picked, so the current value is kept.
            if (selectedOption < 0)
            {
                return;
            }

            var value = _vm.KeepPostForOptions.FirstOrDefault(kv => kv.Key == options[selectedOption]);
            _vm.KeepPostsForValue = value.Key;
        }
    }
}
