/*
 * Code-behind that forwards UI events to the bound view model's commands. Once the binding context
 * is a NewsPageViewModel it is cached in _vm, and the category row's visibility tracks the
 * category count; checked category buttons and tapped feed cards then run CategorySelected or
 * NewsItemTapped if CanExecute allows.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MELLERIX.Localization;
using MELLERIX.Controls;
using MELLERIX.Models;
using MELLERIX.ViewModels;

namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsPageView : ContentView
    {
        /// <summary>
        /// Null until the binding context is a NewsPageViewModel; both handlers then do nothing.
        /// </summary>
        private NewsPageViewModel _vm;

        public NewsPageView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            _vm = BindingContext as NewsPageViewModel;
            if (_vm != null)
            {
                // A single chip has nothing to filter between, so the row shows only with two or
                // more categories, checked again whenever a category is added.
                CategoriesCarousel.IsVisible = _vm.Categories.Count() > 1;
                _vm.Categories.CollectionChanged += (s, e) => CategoriesCarousel.IsVisible = _vm.Categories.Count() > 1;
            }
        }

        void RadioButton_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // CheckedChanged also fires for the button being unchecked, so only the newly checked
            // one issues a command.
            if (!e.Value)
                return;

            if (sender is not RadioButton radioButton)
                return;

            // The radio button's Content holds the Category itself, not a label.
            var category = (Category)radioButton.Content;
            if (category == null)
                return;

            var command = _vm?.CategorySelected;
            if (command != null && command.CanExecute(category))
            {
                command.Execute(category);
            }
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (sender is not Xamarin.Forms.PancakeView.PancakeView v)
                return;

            // The feed item comes from the first gesture recognizer's CommandParameter, not from
            // the card's binding context.
            if (v.GestureRecognizers?.First() is not TapGestureRecognizer tapped)
                return;

            if (tapped.CommandParameter is not FeedItem feedItem)
                return;

            var command = _vm?.NewsItemTapped;
            if (command != null && command.CanExecute(feedItem))
            {
                command.Execute(feedItem);
            }
        }

    }
}
