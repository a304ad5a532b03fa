/*
 * Builds the item template for a feed as a card, with title, subtitle and body labels stacked in a
 * padded grid inside a PancakeView and an outer StackLayout. Styles, colors and sizes come from
 * FindStaticResource, which checks this view's resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;


namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NwsFeedPage : ContentView
    {
        private DataTemplate CreateFeedItemTemplate()
        {
            // The factory runs for each realized item, so every item gets its own controls, and
            // resources are looked up again on each run.
            return new DataTemplate(() =>
            {
                // The Color, double and Thickness casts unbox the lookup result, so those keys
                // must resolve or a null result throws, while a missing Style only yields null.
                var titleLabel = new Label
                {
                    Style = (Style)FindStaticResource("CardLargeTitles"),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = (Color)FindStaticResource("Primary")
                };
                // Binding to Item1, Item2 and Item3 requires each item to expose those members, as
                // a three-part tuple does.
                titleLabel.SetBinding(Label.TextProperty, "Item1");

                // The -5 top margin pulls the subtitle up, offsetting part of the stack's 8-unit
                // spacing, so it sits 3 units below the title.
                var subtitleLabel = new Label
                {
                    TextColor = (Color)FindStaticResource("Neutral3"),
                    FontSize = (double)FindStaticResource("Body"),
                    Margin = new Thickness(0, -5, 0, 10)
                };
                subtitleLabel.SetBinding(Label.TextProperty, "Item2");

                var bodyLabel = new Label
                {
                    LineHeight = 1.25
                };
                bodyLabel.SetBinding(Label.TextProperty, "Item3");

                var textStack = new StackLayout
                {
                    Spacing = 8
                };
                textStack.Children.Add(titleLabel);
                textStack.Children.Add(subtitleLabel);
                textStack.Children.Add(bodyLabel);

                var cardGrid = new Grid
                {
                    ColumnSpacing = 14,
                    Padding = new Thickness(20)
                };
                cardGrid.Children.Add(textStack);

                var card = new PancakeView
                {
                    Style = (Style)FindStaticResource("Card"),
                    Content = cardGrid
                };

                var itemLayout = new StackLayout
                {
                    Padding = (Thickness)FindStaticResource("ContentPadding"),
                    Margin = new Thickness(0, 5, 0, 40)
                };
                itemLayout.Children.Add(card);

                return itemLayout;
            });
        }

        private object FindStaticResource(string key)
        {
            // A key found in the view's own Resources wins over the same key in the application's
            // resources; null comes back when neither has it.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
