/*
 * Exposes a title, detail line and on/off state as bindable properties for XAML and bindings. The
 * view model sees changes either through a two-way binding on Value or by handling ValueChanged,
 * and setting Value from code raises the event just as a change through its binding would.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MELLERIX.Controls
{
    /// <summary>
    /// A card with a title, a detail line and a switch; ValueChanged is raised on every change of
    /// Value, whether from the switch or from code.
    /// </summary>
    public partial class MellerixSwitchCell : PancakeView
    {
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MellerixSwitchCell));
        public static BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(MellerixSwitchCell));
        /// <summary>
        /// Two-way by default, so a binding on Value writes changes back to its source without
        /// asking for that mode. Bindable properties skip setting an equal value, so no event is
        /// raised then.
        /// </summary>
        public static BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(bool), typeof(MellerixSwitchCell), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((MellerixSwitchCell)bindable).ValueChanged?.Invoke(bindable, new ToggledEventArgs((bool)newValue)));

        public event EventHandler<ToggledEventArgs> ValueChanged;

        public MellerixSwitchCell()
        {
            // Builds the XAML-defined children; they don't exist before this call.
            InitializeComponent();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Detail
        {
            get => (string)GetValue(DetailProperty);
            set => SetValue(DetailProperty, value);
        }

        public bool Value
        {
            get => (bool)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }
}
