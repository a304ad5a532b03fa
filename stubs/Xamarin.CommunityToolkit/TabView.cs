// Stand-in for Xamarin.CommunityToolkit (not served here): a tab strip whose items render through their ControlTemplate and select on tap or SelectedIndex.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum TabStripPlacement
    {
        Top,
        Bottom
    }

    public class TabSelectionChangedEventArgs : EventArgs
    {
        public int NewPosition { get; set; }

        public int OldPosition { get; set; }
    }

    public class TabViewItem : TemplatedView
    {
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(TabViewItem));

        public static readonly BindableProperty IconSelectedProperty =
            BindableProperty.Create(nameof(IconSelected), typeof(ImageSource), typeof(TabViewItem));

        public static readonly BindableProperty BadgeTextProperty =
            BindableProperty.Create(nameof(BadgeText), typeof(string), typeof(TabViewItem));

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewItem), false);

        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public ImageSource IconSelected
        {
            get => (ImageSource)GetValue(IconSelectedProperty);
            set => SetValue(IconSelectedProperty, value);
        }

        public string BadgeText
        {
            get => (string)GetValue(BadgeTextProperty);
            set => SetValue(BadgeTextProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
    }

    [ContentProperty(nameof(TabItems))]
    public class TabView : ContentView
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((TabView)b).OnSelectedIndexChanged((int)o, (int)n));

        // The strip: the background view behind one star column per item.
        readonly Grid strip = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
        View tabStripBackgroundView;

        public TabView()
        {
            TabItems.CollectionChanged += OnTabItemsChanged;
            // Only the strip is shown; the toolkit's TabView also shows the selected item's
            // content next to the strip.
            Content = strip;
        }

        public event EventHandler<TabSelectionChangedEventArgs> SelectionChanged;

        public ObservableCollection<TabViewItem> TabItems { get; } = new ObservableCollection<TabViewItem>();

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public View TabStripBackgroundView
        {
            get => tabStripBackgroundView;
            set
            {
                tabStripBackgroundView = value;
                BuildStrip();
            }
        }

        public double TabStripHeight
        {
            get => strip.HeightRequest;
            set => strip.HeightRequest = value;
        }

        /// <summary>
        /// Stored only; the toolkit places the strip at the top or bottom from this value.
        /// </summary>
        public TabStripPlacement TabStripPlacement { get; set; }

        /// <summary>
        /// Stored only; in the toolkit, swiping the content changes the selected tab when this is
        /// true.
        /// </summary>
        public bool IsSwipeEnabled { get; set; }

        void OnTabItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (TabViewItem item in e.NewItems)
                {
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (s, a) => SelectedIndex = TabItems.IndexOf(item);
                    item.GestureRecognizers.Add(tap);
                }
            }
            BuildStrip();
        }

        void BuildStrip()
        {
            strip.Children.Clear();
            strip.ColumnDefinitions.Clear();
            if (tabStripBackgroundView != null)
            {
                strip.Children.Add(tabStripBackgroundView);
                Grid.SetColumnSpan(tabStripBackgroundView, Math.Max(1, TabItems.Count));
            }
            for (var i = 0; i < TabItems.Count; i++)
            {
                strip.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                strip.Children.Add(TabItems[i], i, 0);
            }
            UpdateItems();
        }

        void OnSelectedIndexChanged(int oldIndex, int newIndex)
        {
            UpdateItems();
            SelectionChanged?.Invoke(this, new TabSelectionChangedEventArgs { OldPosition = oldIndex, NewPosition = newIndex });
        }

        void UpdateItems()
        {
            for (var i = 0; i < TabItems.Count; i++)
                TabItems[i].IsSelected = i == SelectedIndex;
        }
    }
}
