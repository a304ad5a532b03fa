/*
 * Drives the root page. On first navigation it updates a location list, fetches news and then
 * fills three regions with their views. It also reacts to three outside signals. Alert events set
 * a badge count. Push notification taps find the matching news post, first in the device cache and
 * otherwise by refetching, and open its detail page. On resume it refreshes news when the last
 * refresh is more than two minutes old, then publishes a cache-updated event.
 */
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Plugin.FirebasePushNotification;
using Prism.Events;
using Prism.Navigation;
using Prism.Regions;
using MELLERIX.Constants;
using MELLERIX.Localization;
using MELLERIX.Models;
using MELLERIX.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace MELLERIX.ViewModels
{
    public class RootPageViewModel : BaseViewModel
    {
        private readonly ILocationProvider _locationProvider;
        private readonly IRegionManager _regionManager;
        private readonly INewsService _newsService;
        private readonly ICacheService _cacheService;
        private readonly IEventAggregator _eventAggregator;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Holds the alert count as text, capped at "99", or an empty string once alerts drop to
        /// zero.
        /// </summary>
        private string alertsBadgeText;
        public string AlertsBadgeText
        {
            get => alertsBadgeText;
            set => SetProperty(ref alertsBadgeText, value);
        }

        public RootPageViewModel(
            ILocationProvider locationProvider,
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            INewsService newsService,
            ICacheService cacheService,
            INavigationService navigationService,
            ILoggerService loggerService)
            : base(loggerService)
        {
            _navigationService = navigationService;
            _locationProvider = locationProvider;
            _regionManager = regionManager;
            _newsService = newsService;
            _cacheService = cacheService;
            _eventAggregator = eventAggregator;

            // Every published alert array is routed into OnAlertsReceived, which keeps the badge
            // text in step.
            _eventAggregator.GetEvent<AlertsReceivedEvent>()
                               .Subscribe(OnAlertsReceived);

            CrossFirebasePushNotification.Current.OnNotificationOpened += Handle_OnNotificationOpened;
        }

        ~RootPageViewModel()
        {
            // Detaches the handler that the constructor attached to the push notification plugin.
            CrossFirebasePushNotification.Current.OnNotificationOpened -= Handle_OnNotificationOpened;
        }

        /// <summary>
        /// Acts only when the payload carries a "body" key; its text is used as the title prefix to
        /// search for.
        /// </summary>
        private async void Handle_OnNotificationOpened(object source, FirebasePushNotificationResponseEventArgs e)
        {
            if (e.Data.ContainsKey("body"))
            {
                var title = e.Data["body"].ToString();
                await HandleNotification(title);
            }
        }

        /// <summary>
        /// Looks for a cached post first and fetches news only when the cache holds posts but none
        /// match. A missing or empty cache ends the method without fetching or opening anything.
        /// </summary>
        private async Task HandleNotification(string title)
        {
            LoggerService.Log("Push Notification Opened", $"Push body: {title}");

            var cache = _cacheService.Device.GetObject<FeedItem[]>("news_items_key");
            if (cache is null || !cache.Any())
            {
                return;
            }

            // Matches the first post whose title begins with the body text. For example, a body of
            // "Storm" matches a title of "Storm warning".
            var found = cache.FirstOrDefault(p => p.Title.StartsWith(title));
            if (found is null)
            {
                // If the fetch faulted, the failure is logged and the tap is dropped.
                await _newsService.GetNews().ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        LoggerService.Error(t.Exception.Message, t.Exception);
                        return;
                    }

                    // A null result or no match leaves found null, so nothing is opened.
                    found = t.Result?.FirstOrDefault(p => p.Title.StartsWith(title));
                    if (found is not null)
                    {
                        OpenPost(found);
                    }
                });
            }
            else
            {
                OpenPost(found);
            }
        }

        private void OpenPost(FeedItem post)
        {
            // Navigation is marshalled onto the main thread because this can be reached from a
            // task continuation running elsewhere.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The post is passed under the same "news_items_key" name that is used for the
                // cached news array.
                var result = await _navigationService.NavigateAsync("NewsDetailPage", new NavigationParameters
                {
                    { "news_items_key", post }
                });
                if (!result.Success)
                {
                    LoggerService.Error("Opening post from push notification failed.", result.Exception);
                }

                LoggerService.Log("Push Notification Opened", $"Openened post: {post.Title}");
                // The News tab is selected even when navigation failed.
                _eventAggregator.GetEvent<SelectTabAtEvent>().Publish((int)Tabs.News);
            });
        }

        /// <summary>
        /// Zero alerts clears the badge, and returns early when it is already empty to skip a
        /// redundant property change. Any other count is shown directly, capped at "99"; for
        /// example, 150 alerts shows "99".
        /// </summary>
        private void OnAlertsReceived(Alert[] alerts)
        {
            if (alerts.Length < 1)
            {
                if (string.IsNullOrEmpty(AlertsBadgeText))
                {
                    return;
                }

                AlertsBadgeText = string.Empty;
                return;
            }

            AlertsBadgeText = alerts.Length > 99 ? "99" : alerts.Length.ToString();
        }

        /// <summary>
        /// The steps run in order: locations, then news, then regions, so the regions are requested
        /// only after both awaited tasks complete.
        /// </summary>
        public override async void Initialize(INavigationParameters parameters)
        {
            // Entries are separated by "|"; each one holds a name, a code and a latitude,longitude
            // pair, separated by ":".
            await RunTask(_locationProvider.UpdateLocations("Houston:KIAH:29.787992,-95.393597|Hobby:KHOU:29.5858,-95.4919|Conroe:KCXO:30.319989,-95.4701089|Galveston:KGLS:29.2953,-94.8079|Katy:KSGR:29.7877,-95.8233"));
            await RunTask(_newsService.GetNews());
            LoadRegions();
        }

        public override async void OnResume()
        {
            base.OnResume();
            await CheckAndRefresh();
        }

        /// <summary>
        /// With a stored stamp, news is refetched only when more than two minutes have passed. For
        /// example, a stamp of 10:00 and a resume at 10:03 refreshes, while a resume at 10:01 does
        /// nothing. With no stamp yet, the time is recorded and broadcast without any fetch.
        /// </summary>
        private async Task CheckAndRefresh()
        {
            var now = System.DateTime.UtcNow;

            if (_cacheService.Device.Exists("last_refreshed"))
            {
                var last = _cacheService.Device.GetObject<System.DateTime>("last_refreshed");
                if ((now - last) > System.TimeSpan.FromMinutes(2))
                {
                    await RunTask(_newsService.GetNews());
                    UpdateCacheAndBroadast(now);
                }
            }
            else
            {
                UpdateCacheAndBroadast(now);
            }
        }

        /// <summary>
        /// Writes the timestamp before publishing, so subscribers reacting to the event see the new
        /// value. The event carries no payload.
        /// </summary>
        private void UpdateCacheAndBroadast(System.DateTime dateTime)
        {
            _cacheService.Device.AddOrUpdateValue("last_refreshed", dateTime);
            _eventAggregator.GetEvent<CacheUpdatedEvent>().Publish();
        }

        /// <summary>
        /// Reports each region load to the console only; a failure is not retried.
        /// </summary>
        private void RegionNavigationCallback(Prism.Regions.Navigation.IRegionNavigationResult obj)
        {
            if (obj.Error is null)
            {
                System.Console.WriteLine($"Region loaded: {obj.Context.Uri}");
            }
            else
            {
                System.Console.WriteLine($"Region failed: {obj.Context.Uri} {obj.Error}");
            }
        }

        /// <summary>
        /// Each region gets its own view, and all three report through the same callback.
        /// </summary>
        private void LoadRegions()
        {
            _regionManager.RequestNavigate("HomeRegion", "MainPage", RegionNavigationCallback);
            _regionManager.RequestNavigate("NewsRegion", "NewsPageView", RegionNavigationCallback);
            _regionManager.RequestNavigate("NwsRegion", "NwsFeedPage", RegionNavigationCallback);
        }
    }
}
