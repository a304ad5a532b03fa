/*
 * Builds the feed view in code: an app bar whose right icon opens settings, over a pull-to-refresh
 * scroll holding an alerts card and the feed sections.
 */
using System.Windows.Input;
using Prism.Navigation.Xaml;
using MELLERIX.Controls;
using MELLERIX.Localization;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;

namespace MELLERIX.Views
{
    public partial class NwsFeedPage : ContentView
    {
        /// <summary>
        /// Reads application-level resources, not this view's own Resources.
        /// </summary>
        private static object StaticResource(string key) => Application.Current.Resources[key];

        private ScrollView MainScroll;
        private StackLayout AlertsStack;
        private Frame AlertsFrame;
        private PancakeView MainContent;

        /// <summary>
        /// Bindings resolve against the BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            var rotationConverter = new BoolToObjectConverter
            {
                FalseObject = "90",
                TrueObject = "-90"
            };
            Resources = new ResourceDictionary
            {
                { "BoolToObjectConverter", rotationConverter }
            };

            var root = new StackLayout();

            var appBar = new MellerixAppBar();
            appBar.SetValue(MellerixAppBar.TitleProperty, en_us.Afd);
            appBar.SetValue(MellerixAppBar.RightIconProperty, ImageSource.FromFile("settings"));

            var settingsNavigation = new NavigateToExtension();
            settingsNavigation.SetValue(NavigateToExtension.NameProperty, "SettingsPage");
            var navigationTarget = new XamlServiceProvider();
            navigationTarget.Add(typeof(IProvideValueTarget),
                new SimpleValueTargetProvider(new object[] { appBar, root, this }, MellerixAppBar.RightCommandProperty, null));
            appBar.SetValue(MellerixAppBar.RightCommandProperty,
                ((IMarkupExtension<ICommand>)settingsNavigation).ProvideValue(navigationTarget));
            root.Children.Add(appBar);

            var refreshView = new RefreshView
            {
                RefreshColor = (Color)StaticResource("Primary")
            };
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsBusy");
            refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

            MainScroll = new ScrollView();

            var contentStack = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 0)
            };

            // Active alerts card
            AlertsStack = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 20)
            };

            var alertsTitle = new Label
            {
                Text = en_us.ActiveAlerts,
                Style = (Style)StaticResource("SectionTitle"),
                Padding = new Thickness(20)
            };
            AlertsStack.Children.Add(alertsTitle);

            var alertList = new StackLayout
            {
                Spacing = 20,
                Margin = new Thickness(0, 0, 0, 30)
            };
            alertList.SetBinding(BindableLayout.ItemsSourceProperty, "Alerts");
            BindableLayout.SetItemTemplate(alertList, new DataTemplate(LoadAlertTemplate));
            AlertsStack.Children.Add(alertList);

            AlertsFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 10f,
                Margin = new Thickness(0, 0, 0, -10),
                Padding = new Thickness(0),
                BackgroundColor = (Color)StaticResource("Symantic4"),
                IsVisible = false,
                TranslationY = -50,
                Content = AlertsStack
            };
            // Shown while the view model holds alerts and hidden again when they are cleared.
            AlertsFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Alerts.Count") { FallbackValue = false });
            contentStack.Children.Add(AlertsFrame);

            // Feed sections card
            var sectionsStack = new StackLayout();

            var sectionList = new StackLayout
            {
                Spacing = 16
            };
            sectionList.SetBinding(BindableLayout.ItemsSourceProperty, "Sections");
            BindableLayout.SetItemTemplate(sectionList, CreateFeedItemTemplate());
            sectionsStack.Children.Add(sectionList);

            var sourceLabel = new Label
            {
                Text = "Source: National Weather Service",
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Italic,
                FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label)),
                TextColor = (Color)StaticResource("Neutral4"),
                Margin = new Thickness(20, 0)
            };
            sectionsStack.Children.Add(sourceLabel);

            var timestampLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Italic,
                FontSize = Device.GetNamedSize(NamedSize.Caption, typeof(Label)),
                TextColor = (Color)StaticResource("Neutral4"),
                Margin = new Thickness(20, 0)
            };
            timestampLabel.SetBinding(Label.TextProperty, "Timestamp");
            sectionsStack.Children.Add(timestampLabel);

            MainContent = new PancakeView
            {
                Style = (Style)StaticResource("Card"),
                CornerRadius = new CornerRadius(10, 10, 0, 0),
                Padding = new Thickness(0, 30, 0, 20),
                Margin = new Thickness(0, -10, 0, 0),
                Content = sectionsStack
            };
            contentStack.Children.Add(MainContent);

            MainScroll.Content = contentStack;
            refreshView.Content = MainScroll;
            root.Children.Add(refreshView);

            Content = root;
        }
    }
}
