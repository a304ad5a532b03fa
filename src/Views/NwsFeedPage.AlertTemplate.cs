/*
 * Builds, in code, a collapsible card for one weather alert. A PancakeView card wraps an Expander
 * whose header shows the bound headline, the effective-to-expires period and a chevron, and whose
 * content is a grid of bound alert fields. All alert text comes through bindings by property name,
 * so a card shows data only once its BindingContext supplies Headline, Effective, Expires, Status
 * and the other named properties. Styles and the converter come from FindResource, which checks
 * the view's own resources before the application's, while CreateCaption, CreateValue and
 * AddToGrid build and place the detail labels.
 */
using System;
using MELLERIX.Localization;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Expander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace MELLERIX.Views
{
    [Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/NwsFeedPage.xaml")]
    public partial class NwsFeedPage : ContentView 
    {
        /// <summary>
        /// Composite format used as a binding StringFormat: M has no leading zero, dd does, hh is
        /// the 12-hour clock and tt the AM/PM designator, so 3 July 2021 14:05 shows as 7/03/21
        /// 02:05PM in an English culture.
        /// </summary>
        private const string DateFormat = "{0:M/dd/yy hh:mmtt}";

        public NwsFeedPage ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Each call builds a fresh view tree, so every card gets its own expander and its own
        /// chevron binding to that expander.
        /// </summary>
        private object LoadAlertTemplate()
        {
            var alertExpander = new Expander { StyleId = "AlertExpander" };

            var card = new PancakeView
            {
                Margin = FindResource<Thickness>("ContentPadding"),
                Style = FindResource<Style>("Card")
            };

            var headline = new Label { Style = FindResource<Style>("NewsItemHeader") };
            headline.SetBinding(Label.TextProperty, "Headline");

            var dateIcon = new Image
            {
                Source = ImageSource.FromFile("date_post"),
                WidthRequest = 18d,
                HeightRequest = 18d,
                Aspect = Aspect.AspectFit
            };

            var effectiveSpan = new Span();
            // Both ends of the period use the same DateFormat as the Sent value further down.
            effectiveSpan.SetBinding(Span.TextProperty, new Binding("Effective", stringFormat: DateFormat));
            var expiresSpan = new Span();
            expiresSpan.SetBinding(Span.TextProperty, new Binding("Expires", stringFormat: DateFormat));

            var period = new FormattedString();
            period.Spans.Add(effectiveSpan);
            period.Spans.Add(new Span { Text = " " });
            period.Spans.Add(new Span { Text = en_us.to });
            period.Spans.Add(new Span { Text = " " });
            period.Spans.Add(expiresSpan);

            var periodLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = FindResource<Style>("Footnote"),
                FormattedText = period
            };

            var dateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            dateRow.Children.Add(dateIcon);
            dateRow.Children.Add(periodLabel);

            var headerStack = new StackLayout
            {
                Spacing = 14d,
                Padding = new Thickness(20d, 10d)
            };
            headerStack.Children.Add(headline);
            headerStack.Children.Add(dateRow);

            var chevron = new Image
            {
                Source = ImageSource.FromFile("chevron"),
                Margin = new Thickness(0d, 0d, 10d, 10d),
                WidthRequest = 18d,
                HeightRequest = 18d,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End
            };
            // The source is set to this card's expander, not the data context, so the chevron
            // follows IsExpanded while the alert item stays the context for everything else; the
            // converter maps the bool to a rotation value.
            chevron.SetBinding(VisualElement.RotationProperty, new Binding("IsExpanded",
                converter: FindResource<IValueConverter>("BoolToObjectConverter"),
                source: alertExpander));

            // With no row or column definitions both children share one cell, so the chevron
            // overlays the text stack, pinned to the bottom-right by its End options and margin.
            var header = new Grid();
            header.Children.Add(headerStack);
            header.Children.Add(chevron);

            alertExpander.Header = header;

            // Columns Auto,*,Auto,Auto hold caption, value, caption, value; the ten rows match the
            // indexes 0 through 9 used below.
            var details = new Grid
            {
                Padding = new Thickness(20d, 40d, 20d, 0d),
                Margin = new Thickness(0d, 0d, 0d, 10d),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,*,Auto,Auto"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto")
            };

            // Rows 0 to 2 pair two fields side by side, and every label there is bottom-aligned so
            // each caption sits level with its value.
            AddToGrid(details, CreateCaption(en_us.Status, true), 0, 0);
            AddToGrid(details, CreateValue(new Binding("Status"), true), 0, 1);
            AddToGrid(details, CreateCaption(en_us.Urgency, true), 0, 2);
            AddToGrid(details, CreateValue(new Binding("Urgency"), true), 0, 3);

            AddToGrid(details, CreateCaption(en_us.Event, true), 1, 0);
            AddToGrid(details, CreateValue(new Binding("Event"), true), 1, 1);
            AddToGrid(details, CreateCaption(en_us.Severity, true), 1, 2);
            AddToGrid(details, CreateValue(new Binding("Severity"), true), 1, 3);

            AddToGrid(details, CreateCaption(en_us.Certainty, true), 2, 0);
            AddToGrid(details, CreateValue(new Binding("Certainty"), true), 2, 1);
            AddToGrid(details, CreateCaption(en_us.Response, true), 2, 2);
            AddToGrid(details, CreateValue(new Binding("Response"), true), 2, 3);

            var instructionsCaption = CreateCaption(en_us.Instructions, false);
            instructionsCaption.Margin = new Thickness(0d, 30d, 0d, 0d);
            // This caption spans two columns, while the other full-width items below span all
            // four.
            AddToGrid(details, instructionsCaption, 3, 0, 2);

            var instruction = CreateValue(new Binding("Instruction"), false);
            instruction.Padding = new Thickness(10d, 0d, 0d, 0d);
            AddToGrid(details, instruction, 4, 0, 4);

            var descriptionCaption = CreateCaption(en_us.Description, false);
            descriptionCaption.Margin = new Thickness(0d, 30d, 0d, 0d);
            descriptionCaption.HorizontalOptions = LayoutOptions.StartAndExpand;
            AddToGrid(details, descriptionCaption, 5, 0, 4);

            var description = CreateValue(new Binding("Description"), false);
            description.HorizontalOptions = LayoutOptions.StartAndExpand;
            description.Padding = new Thickness(10d, 0d, 0d, 0d);
            AddToGrid(details, description, 6, 0, 4);

            var officeCaption = CreateCaption(en_us.ForecastOffice, false);
            officeCaption.Margin = new Thickness(0d, 30d, 0d, 0d);
            AddToGrid(details, officeCaption, 7, 0, 4);

            AddToGrid(details, CreateValue(new Binding("SenderName"), false), 8, 0, 4);

            AddToGrid(details, CreateCaption(en_us.Sent, true), 9, 0, 4);
            // The caption is given a span of four and this value starts at column 1 spanning
            // three, so both sit in row 9 over shared cells.
            AddToGrid(details, CreateValue(new Binding("Sent", stringFormat: DateFormat), true), 9, 1, 3);

            // The finished details become the expander's body, and the expander becomes the card's
            // only child, which is returned.
            alertExpander.Content = details;
            card.Content = alertExpander;
            return card;
        }

        /// <summary>
        /// alignEnd sets bottom vertical alignment so a caption lines up with a value in the same
        /// row; otherwise the label keeps the alignment its Footnote style gives it.
        /// </summary>
        private Label CreateCaption(string text, bool alignEnd)
        {
            var label = new Label
            {
                Text = text,
                Style = FindResource<Style>("Footnote")
            };
            if (alignEnd)
                label.VerticalTextAlignment = TextAlignment.End;
            return label;
        }

        /// <summary>
        /// Text comes only from the binding; callers adjust padding, margins or options on the
        /// returned label afterwards.
        /// </summary>
        private Label CreateValue(BindingBase binding, bool alignEnd)
        {
            var label = new Label { Style = FindResource<Style>("NewsItemSubtitle") };
            if (alignEnd)
                label.VerticalTextAlignment = TextAlignment.End;
            label.SetBinding(Label.TextProperty, binding);
            return label;
        }

        /// <summary>
        /// The span is set only when it exceeds 1, since 1 is the default; a span of 0 or less
        /// leaves the default in place.
        /// </summary>
        private static void AddToGrid(Grid grid, View view, int row, int column, int columnSpan = 1)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            if (columnSpan > 1)
                Grid.SetColumnSpan(view, columnSpan);
            grid.Children.Add(view);
        }

        /// <summary>
        /// Returns default when neither dictionary has the key, which gives null for a Style and a
        /// zero Thickness for ContentPadding; the cast throws if the stored value has another type.
        /// </summary>
        private T FindResource<T>(string key)
        {
            // The view's own dictionary is checked first, so a local resource wins over an
            // application-wide one with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return (T)value;
            return default;
        }
    }
}
