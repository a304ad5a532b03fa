/*
 * Drives the main page: weather for the current location, the first three cached news items and a
 * flood stage. On navigation it first fills the page from the device cache. It then runs LoadPage,
 * which sets the location and fetches weather and alerts. LoadPage fetches news only when forced
 * or when the cache has no "news_items_key" entry, then rereads the cache and fetches the flood
 * stage. A CacheUpdatedEvent reloads without forcing news, and the refresh command forces it, but
 * only once the first navigation has finished.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Regions;
using Prism.Regions.Navigation;
using MELLERIX.Localization;
using MELLERIX.Models;
using MELLERIX.Services;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace MELLERIX.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly ILocationProvider _locationProvider;
        private readonly IWeatherService _weatherService;
        private readonly ICacheService _cacheService;
        private readonly INewsService _newsService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFileService _fileService;

        /// <summary>
        /// Set only at the end of OnNavigatedTo; until then OnRefreshed returns at once.
        /// </summary>
        private bool _isInitialized;
        private WeatherInfo currentWeather;
        private FeedItem[] topNews;
        private Xamarin.Forms.HtmlWebViewSource _radarImageHtml;
        private Stage _mellerixFloodStage;
        private bool _isLoadingWeather;

        public WeatherInfo CurrentWeather 
        { 
            get => currentWeather; 
            set => SetProperty(ref currentWeather, value);
        }

        public FeedItem[] TopNews
        {
            get => topNews;
            set
            {
                SetProperty(ref topNews, value);
            }
        }

        public Stage MellerixFloodStage
        {
            get => _mellerixFloodStage;
            set
            {
                SetProperty(ref _mellerixFloodStage, value);
            }
        }

        public DelegateCommand<Location> SelectCityCommand { get; }
        public DelegateCommand<FeedItem> NewsItemTapped { get; }
        public DelegateCommand RefreshCommand { get; }
        public Xamarin.Forms.HtmlWebViewSource RadarImageHtml 
        {
            get => _radarImageHtml;
            set
            {
                SetProperty(ref _radarImageHtml, value);
            }
        }

        public bool IsLoadingWeather
        {
            get
            {
                return _isLoadingWeather;
            }
            set
            {
                SetProperty(ref _isLoadingWeather, value);
            }
        }

        public MainPageViewModel
            (INavigationService navigationService, 
            ILocationProvider locationProvider,
            IWeatherService weatherService,
            ICacheService cacheService,
            INewsService newsService,
            IEventAggregator eventAggregator,
            IFileService fileService,
            ILoggerService loggerService) : base(loggerService)
        {
            _navigationService = navigationService;
            _locationProvider = locationProvider;
            _weatherService = weatherService;
            _cacheService = cacheService;
            _newsService = newsService;
            _eventAggregator = eventAggregator;
            _fileService = fileService;

            // Gives bound views an array of three null entries before any news is read;
            // UpdateTopNews replaces it.
            TopNews = new FeedItem[3];

            SelectCityCommand = new DelegateCommand<Location>(OnSelectCityTapped);
            NewsItemTapped = new DelegateCommand<FeedItem>(OnNewsItemTapped);
            RefreshCommand = new DelegateCommand(OnRefreshed);

            // Subscribed in the constructor, so a cache update triggers LoadPage(false) even
            // before the page has been navigated to.
            _eventAggregator.GetEvent<CacheUpdatedEvent>().Subscribe(OnCacheUpdated);
        }

        private async void OnCacheUpdated()
        {
            await RunTask(LoadPage(false));
        }

        private async void OnRefreshed()
        {
            // Refresh gestures that arrive before the first navigation load has completed are
            // dropped.
            if (_isInitialized is false)
                return;

            Console.WriteLine($">>> {this} On Refresh called");

            await RunTask(LoadPage(true));
        }

        /// <summary>
        /// The loading flag is cleared whether or not SetCurrentLocation completes; a failure is
        /// logged.
        /// </summary>
        private async void OnSelectCityTapped(Location location)
        {
            IsLoadingWeather = true;
            try
            {
                await SetCurrentLocation(location);
            }
            catch (Exception ex)
            {
                LoggerService.Error(ex.Message, ex);
            }
            IsLoadingWeather = false;
        }

        public override async void OnNavigatedTo(INavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // The cache is read before LoadPage so cached weather and news appear while the
            // network calls run.
            LoadCache(_locationProvider.CurrentLocation);
            await RunTask(LoadPage());
            // Keeps refresh ignored for a further 100 ms after the first load finishes.
            await Task.Delay(TimeSpan.FromMilliseconds(100));
            _isInitialized = true;
        }

        /// <summary>
        /// GetAlerts runs twice per load, once inside SetCurrentLocation and once at the end. The
        /// LoadCache call after the fetches can replace the weather just fetched with the cached
        /// "weather_{City}" entry when one exists.
        /// </summary>
        private async Task LoadPage(bool forceFetch = false)
        {
            await SetCurrentLocation(_locationProvider.CurrentLocation);
            
            if (forceFetch || !_cacheService.Device.Exists("news_items_key"))
            {
                await LoadNews();
            }

            LoadCache(_locationProvider.CurrentLocation);
            MellerixFloodStage = await _weatherService.GetFloodStage();
            await _weatherService.GetAlerts(_locationProvider.CurrentLocation.Zone).ConfigureAwait(false);
        }

        /// <summary>
        /// The provider is updated before LoadWeather and GetAlerts because both read
        /// _locationProvider.CurrentLocation, not the parameter.
        /// </summary>
        private async Task SetCurrentLocation(Location location)
        {
            await _locationProvider.SetCurrentLocation(location);
            await LoadWeather();
            await _weatherService.GetAlerts(_locationProvider.CurrentLocation.Zone).ConfigureAwait(false);
        }

        private async Task LoadWeather()
        {
            CurrentWeather = await _weatherService.GetCurrentWeather(_locationProvider.CurrentLocation);
        }

        /// <summary>
        /// The parameter can be swapped for a cached Location under "location_info_{City}", and the
        /// weather key then uses that cached object's City. For example, City "Austin" looks up
        /// "location_info_Austin", then "weather_" plus the cached City. Any exception, including
        /// one from a null location, is only written to the console, and earlier values stay.
        /// </summary>
        private void LoadCache(Location location)
        {
            try
            {
                var locationKey = $"location_info_{location.City}";

                if (_cacheService.Device.Exists(locationKey))
                {
                    location = _cacheService.Device.GetObject<Location>(locationKey);
                }

                var weatherKey = $"weather_{location.City}";

                if (_cacheService.Device.Exists(weatherKey))
                {
                    CurrentWeather = _cacheService.Device.GetObject<WeatherInfo>(weatherKey);
                }

                // Runs even when neither the location nor the weather is cached.
                UpdateTopNews();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"LoadCache failed. {ex}");
            }
        }

        private async Task LoadNews()
        {
            Console.WriteLine($">>> {this} calling GetNews");
            await _newsService.GetNews();
            UpdateTopNews();
        }

        /// <summary>
        /// With no cached news TopNews keeps its previous value. Take(3) yields the first three of
        /// five items, or an array of two when only two are cached.
        /// </summary>
        private void UpdateTopNews()
        {
            if (_cacheService.Device.Exists("news_items_key"))
            {
                var allNews = _cacheService.Device.GetObject<FeedItem[]>("news_items_key");
                TopNews = allNews.AsEnumerable().Take(3).ToArray();
            }
        }

        private async void OnNewsItemTapped(FeedItem newsItem)
        {
            if (newsItem is null)
                return;

            // NewsDetailPageViewModel reads the item back under this same key.
            var param = new NavigationParameters { { "news_items_key", newsItem } };
            var result = await _navigationService.NavigateAsync("NewsDetailPage", param);

            if (!result.Success)
            {
                Console.WriteLine(result.Exception);
                Debugger.Break();
            }
        }
    }
}
