/*
 * Shows one of three content views on a tabbed root page, switching between them by tab index. A
 * tab change can come from the tab control's own selection event or from a SelectTabAtEvent
 * published through Prism's event aggregator, and both paths end in UpdateUI. The event path first
 * sets the tab control's selected index. Choosing the third tab also clears the alerts badge text
 * on the page's view model.
 */
using System;
using Prism.Events;
using MELLERIX.Constants;
using MELLERIX.Models;
using MELLERIX.Services;
using MELLERIX.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit;

namespace MELLERIX.Views
{
    public partial class RootPage : ContentPage
    {
        private readonly ILoggerService _loggerService;
        public RootPage(IEventAggregator eventAggregator, ILoggerService loggerService)
        {
            InitializeComponent();
            _loggerService = loggerService;
            eventAggregator.GetEvent<SelectTabAtEvent>().Subscribe(OnTabChangeRequested);
        }
        private void OnTabChangeRequested(int index)
        {
            // Only indices 0 to 2 are acted on, so a request for -1 or 3 changes neither the tab
            // nor the content.
            if (index > -1 && index < 3)
            {
                MainTab.SelectedIndex = index;
                UpdateUI(index);
            }
        }
        private void UpdateUI(int index)
        {
            switch (index)
            {
                case (int)Tabs.Main:
                    this.HomeContent.IsVisible = true;
                    // The other views take the negation of the visible flag that was just set, so
                    // both end up hidden.
                    this.NewsContent.IsVisible = !this.HomeContent.IsVisible;
                    this.NwsContent.IsVisible = !this.HomeContent.IsVisible;
                    break;
                case (int)Tabs.News:
                    this.NewsContent.IsVisible = true;
                    this.HomeContent.IsVisible = !this.NewsContent.IsVisible;
                    this.NwsContent.IsVisible = !this.NewsContent.IsVisible;
                    break;
                case (int)Tabs.Nws:
                    this.NwsContent.IsVisible = true;
                    (this.BindingContext as RootPageViewModel).AlertsBadgeText = "";                    
                    this.NewsContent.IsVisible = !this.NwsContent.IsVisible;
                    this.HomeContent.IsVisible = !this.NwsContent.IsVisible;
                    break;
                // An index matching no tab leaves every view's visibility as it was.
                default:
                    break;

            }
        }

        private void MainTab_SelectionChanged(object sender, Xamarin.CommunityToolkit.UI.Views.TabSelectionChangedEventArgs e)
        {
            UpdateUI(e.NewPosition);
        }
    }
}
