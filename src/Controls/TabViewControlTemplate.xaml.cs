/*
 * Tab header view whose IsSelected is template-bound to the templated parent's IsSelected property
 * and drives visual states. The binding is set in the constructor after InitializeComponent, and
 * the two-way mode lets changes flow back to the parent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELLERIX.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabViewControlTemplate : ContentView
    {
        public static BindableProperty IsSelectedProperty = BindableProperty.Create("IsSelected", typeof(bool), typeof(TabViewControlTemplate), defaultValue: null, BindingMode.TwoWay, propertyChanged: OnSelectionChanged);

        public TabViewControlTemplate()
        {
            InitializeComponent();
            SetBinding(IsSelectedProperty, new TemplateBinding(path: "IsSelected"));
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        private static void OnSelectionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Guards the bool cast below against a null new value.
            if (newValue == null)
            {
                return;
            }

            // True moves the view to the "Selected" state, false to "Unselected".
            VisualStateManager.GoToState((VisualElement)bindable, (bool)newValue ? "Selected" : "Unselected");
        }
    }
}
