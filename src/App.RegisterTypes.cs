/*
 * Fills the Prism container at startup: services as one shared instance per interface, pages for
 * page navigation, and region views for display inside a page, each paired with its view model
 * where one is given. Prism builds a singleton on first resolve and passes its constructor the
 * other singletons listed here. For example, DeviceCache receives CacheRepository, which in turn
 * receives IDatabase. Because of this, the order of these lines does not matter.
 */
using Prism;
using Prism.DryIoc;
using Xamarin.Forms;
using MELLERIX.Views;
using MELLERIX.Services;
using MELLERIX.ViewModels;
using MELLERIX.Localization;
using Prism.Ioc;
using MELLERIX.Data;
using MELLERIX.Models;

namespace MELLERIX
{
    public partial class App : PrismApplication
    {
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ILoggerService, TrackService>();
            containerRegistry.RegisterSingleton<IEssentialsService, EssentialsService>();
            containerRegistry.RegisterSingleton<IFileService, FileService>();
            containerRegistry.RegisterSingleton<IDatabase, Database>();
            containerRegistry.RegisterSingleton<ICacheRepository, CacheRepository>();
            // MemoryCache builds its own in-memory repository, so unlike DeviceCache it never uses
            // ICacheRepository or the database.
            containerRegistry.RegisterSingleton<IMemoryCache, MemoryCache>();
            // DeviceCache receives the CacheRepository singleton, which creates the CacheEntry
            // table when it is first built.
            containerRegistry.RegisterSingleton<IDeviceCache, DeviceCache>();
            containerRegistry.RegisterSingleton<ICacheService, CacheService>();
            containerRegistry.RegisterSingleton<INetworkService, NetworkService>();
            containerRegistry.RegisterSingleton<IApiService, ApiService>();
            containerRegistry.RegisterSingleton<ILocationProvider, LocationProvider>();
            containerRegistry.RegisterSingleton<IWeatherService, WeatherService>();
            containerRegistry.RegisterSingleton<INewsService, NewsService>();

            // Registered with no view model.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<RootPage, RootPageViewModel>();
            containerRegistry.RegisterForNavigation<OnboardingPage>();
            containerRegistry.RegisterForNavigation<NewsDetailPage, NewsDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<SettingsPage, SettingsPageViewModel>();
            containerRegistry.RegisterForNavigation<NotificationsPage, NotificationsPageViewModel>();
            containerRegistry.RegisterForNavigation<FloodScalePage, FloodScalePageViewModel>();
            containerRegistry.RegisterForNavigation<AboutPage, AboutPageViewModel>();
            containerRegistry.RegisterForNavigation<SoftwarePage, SoftwarePageViewModel>();

            // Region views are placed inside a page's region rather than pushed as pages. The
            // container supplies MainPage's ILocationProvider constructor argument.
            containerRegistry.RegisterForRegionNavigation<MainPage, MainPageViewModel>();
            containerRegistry.RegisterForRegionNavigation<NewsPageView, NewsPageViewModel>();
            containerRegistry.RegisterForRegionNavigation<NwsFeedPage, NwsFeedPageViewModel>();
        }
    }
}
