// Stand-in for Prism.Forms.Regions (not served here): regions are ContentViews named with the
// RegionManager.RegionName attached property; RequestNavigate puts a registered view (with its view model) in one.
using System;
using System.Collections.Generic;
using Prism.Ioc;
using Prism.DryIoc;
using Prism.Navigation;
using Prism.Regions.Navigation;
using Xamarin.Forms;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        void RequestNavigate(string regionName, string viewName, Action<IRegionNavigationResult> callback);
    }

    // Both the attached property used in XAML and the app's region manager (one per app).
    public sealed class RegionManager : IRegionManager
    {
        public static readonly BindableProperty RegionNameProperty =
            BindableProperty.CreateAttached("RegionName", typeof(string), typeof(RegionManager), null, propertyChanged: OnRegionNameChanged);

        public static string GetRegionName(BindableObject view) => (string)view.GetValue(RegionNameProperty);

        public static void SetRegionName(BindableObject view, string regionName) => view.SetValue(RegionNameProperty, regionName);

        private static void OnRegionNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var regionManager = PrismApplication.Instance?.RegionManager;
            if (regionManager != null && newValue is string name)
                lock (regionManager._regions)
                    regionManager._regions[name] = (ContentView)bindable;
        }

        private readonly Dictionary<string, ContentView> _regions = new Dictionary<string, ContentView>();
        private readonly Container _container;

        internal RegionManager(Container container) => _container = container;

        public void RequestNavigate(string regionName, string viewName, Action<IRegionNavigationResult> callback)
        {
            var context = new NavigationContext { Uri = new Uri(viewName, UriKind.Relative), Parameters = new NavigationParameters() };
            Exception error = null;
            try
            {
                ContentView region;
                lock (_regions)
                    if (!_regions.TryGetValue(regionName, out region))
                        throw new InvalidOperationException($"No region is named '{regionName}'.");
                if (!_container.RegionViews.TryGetValue(viewName, out var registration))
                    throw new InvalidOperationException($"No view is registered for region navigation as '{viewName}'.");

                // Each request resolves a new view; Prism reuses a view already in the region when
                // its view model's IsNavigationTarget returns true, a method this IRegionAware
                // does not declare.
                var view = (View)_container.Resolve(registration.View, null);
                var viewModel = _container.Resolve(registration.ViewModel, PageNavigationService.PageOf(region));
                view.BindingContext = viewModel;
                region.Content = view;
                (viewModel as IRegionAware)?.OnNavigatedTo(context);
            }
            catch (Exception e)
            {
                error = e;
            }
            callback?.Invoke(new RegionNavigationResult { Error = error, Context = context });
        }

        private sealed class NavigationContext : INavigationContext
        {
            public Uri Uri { get; set; }
            public INavigationParameters Parameters { get; set; }
        }

        private sealed class RegionNavigationResult : IRegionNavigationResult
        {
            public Exception Error { get; set; }
            public INavigationContext Context { get; set; }
        }
    }
}

namespace Prism.Regions.Navigation
{
    public interface IRegionAware
    {
        void OnNavigatedTo(INavigationContext navigationContext);
    }

    public interface INavigationContext
    {
        Uri Uri { get; }
        INavigationParameters Parameters { get; }
    }

    public interface IRegionNavigationResult
    {
        Exception Error { get; }
        INavigationContext Context { get; }
    }
}
