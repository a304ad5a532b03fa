/*
 * Shows a list of items and closes with the index of the tapped one as its integer result. Each
 * tapped label carries its item as the command parameter of its first gesture recognizer, and the
 * handler looks that item up in ItemsSource and passes the index to Dismiss.
 */
using System;
using System.Collections.Generic;
using Prism;
using Prism.Mvvm;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELLERIX.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MellerixPickerPopup : Popup<int>
    {
        public static BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList<object>), typeof(MellerixPickerPopup), default(IList<object>), BindingMode.OneWay);

        /// <summary>
        /// The default is read once, when the type is first used, so the "PickerItem" resource must
        /// already be in the application's resources by then.
        /// </summary>
        public static BindableProperty ItemStyleProperty =
            BindableProperty.Create(nameof(ItemStyle), typeof(Style), typeof(MellerixPickerPopup),
                (Style)Xamarin.Forms.Application.Current.Resources["PickerItem"], BindingMode.OneWay);

        public IList<object> ItemsSource
        {
            get => (IList<object>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public Style ItemStyle
        {
            get => (Style)GetValue(ItemStyleProperty);
            set => SetValue(ItemStyleProperty, value);
        }

        public MellerixPickerPopup()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var item = sender as Label;

            // The popup stays open when the sender isn't a label or has no recognizers.
            if (item == null || item.GestureRecognizers.Count == 0)
            {
                return;
            }

            var value = (item.GestureRecognizers[0] as TapGestureRecognizer)?.CommandParameter;

            // IndexOf returns -1 when the parameter isn't in ItemsSource, and that becomes the
            // result.
            Dismiss(ItemsSource.IndexOf(value));
        }
    }
}
