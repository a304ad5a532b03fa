/*
 * Boots a Prism application whose constructor starts App Center for crash and analytics reporting.
 * OnInitialized then resolves the cache, essentials and logger services, seeds the cache with a
 * five-stage flood scale, rewrites one stored preference, subscribes Firebase push topics, logs
 * unobserved task exceptions and watches connectivity. Next it navigates to either onboarding or
 * the root page. Only after that navigation finishes are the push notification handlers attached.
 * CleanUp detaches those handlers and the connectivity handler.
 */
using Plugin.FirebasePushNotification;
using Prism;
using Prism.Ioc;
using Prism.DryIoc;
using MELLERIX.Models;
using MELLERIX.Services;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Linq;

namespace MELLERIX
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Null until LoadDefaults resolves it, so nothing may use these fields before
        /// OnInitialized has called LoadDefaults.
        /// </summary>
        private ICacheService _cacheService;
        private IEssentialsService _essentialsService;
        private ILoggerService _loggerService;

        public App() : this(null) { }

        public App(IPlatformInitializer initializer) : base(initializer)
        {
            InitializeAppCenter();
        }


        /// <summary>
        /// The order matters: LoadDefaults must run first, because GetMainPage and the exception
        /// logger both read the fields it fills.
        /// </summary>
        protected async override void OnInitialized()
        {

            InitializeComponent();
            LoadDefaults();

            LogUnobservedTaskExceptions();

            SubsribeEvents();

            // ContinueWith runs once the navigation task ends, whatever its outcome, so the push
            // handlers are attached only after the first page has been requested.
            await NavigationService.NavigateAsync(GetMainPage(), null, null, false)
                .ContinueWith(t => InitializePushNotifications());
        }

        /// <summary>
        /// Onboarding is shown on the first launch and after any upgrade. For example, a stored
        /// "1.2.0" with a current "1.3.0" leads to OnboardingPage and stores "1.3.0", so the next
        /// launch goes to RootPage.
        /// </summary>
        private string GetMainPage()
        {
            var current = _essentialsService.AppVersion;
            var last = (string)_essentialsService.GetPreference("last_app_version", "0.0.0");

            if ((bool)_essentialsService.GetPreference("is_first_launch", true) || IsNewerVersion(last, current))
            {
                _essentialsService.SavePreference("is_first_launch", false);
                _essentialsService.SavePreference("last_app_version", current);

                return "NavigationPage/RootPage/OnboardingPage";
            }

            return "NavigationPage/RootPage";
        }

        /// <summary>
        /// Version compares each component as a number, so "1.10.0" counts as newer than "1.9.0",
        /// unlike a string comparison. A string that Version cannot parse throws here.
        /// </summary>
        private bool IsNewerVersion(string last, string current)
        {
            var lastVersion = new Version(last);
            var currentVersion = new Version(current);

            return currentVersion > lastVersion;
        }

        private void LoadDefaults()
        {
            // ??= keeps any instance already held, so calling this again does not resolve new
            // services.
            _cacheService ??= Container.Resolve<ICacheService>();
            _essentialsService ??= Container.Resolve<IEssentialsService>();
            _loggerService ??= Container.Resolve<ILoggerService>();

            // The stages are written only when the key is missing, so a value already in the cache
            // is never replaced.
            if (!_cacheService.Device.Exists("flood-scale-stages"))
                _cacheService.Device.AddOrUpdateValue("flood-scale-stages", PopulateStages());

            FixBug443();
            SubscribePushTopics();
        }

        /// <summary>
        /// If the stored value is one of the three display labels, it is replaced with the number
        /// 0. Any exception, such as a failed cast of the stored value to string, is logged and
        /// startup continues.
        /// </summary>
        private void FixBug443()
        {
            // BUG 443 - Keep posts for key returned wrong option causing crash
            if (_essentialsService.PreferenceExists("keep_posts_for_key"))
            {
                try
                {
                    string val = (string)_essentialsService.GetPreference("keep_posts_for_key", "0");

                    if (val == "Default" || val == "1 week" || val == "2 weeks")
                    {
                        _essentialsService.SavePreference("keep_posts_for_key", 0);
                        _loggerService.Log("Fixed type issue mentioned in ADO item 443");
                    }
                }
                catch (Exception e)
                {
                    _loggerService.Log($"Attempting to fix ADO #443 failed. {e}");
                }
            }
        }

        private void SubscribePushTopics()
        {
            // A missing preference means a first run: opt the user in and subscribe. Afterwards
            // the stored choice decides, with push notifications on, and a topic absent from
            // SubscribedTopics is subscribed again.
            var push = (bool)_essentialsService.GetPreference("push_notifications", true);
            // On this first-run branch the topic is subscribed even when push_notifications is
            // false, because that flag is checked only in the else branch.
            if (!_essentialsService.PreferenceExists("new_blog_notification"))
            {
                _essentialsService.SavePreference("new_blog_notification", true);
                CrossFirebasePushNotification.Current.Subscribe("new_posts");
            }
            else
            {
                if ((bool)_essentialsService.GetPreference("new_blog_notification", true) && push)
                {
                    // The check against SubscribedTopics avoids subscribing to a topic that is
                    // already active.
                    if (!CrossFirebasePushNotification.Current.SubscribedTopics.Contains("new_posts"))
                        CrossFirebasePushNotification.Current.Subscribe("new_posts");
                }
            }

            // This is the same pattern as above, applied to the alerts topic and its own
            // preference.
            if (!_essentialsService.PreferenceExists("mellerix_notification"))
            {
                _essentialsService.SavePreference("mellerix_notification", true);
                CrossFirebasePushNotification.Current.Subscribe("mellerix_alerts");
            }
            else
            {
                if ((bool)_essentialsService.GetPreference("mellerix_notification", true) && push)
                {
                    if (!CrossFirebasePushNotification.Current.SubscribedTopics.Contains("mellerix_alerts"))
                        CrossFirebasePushNotification.Current.Subscribe("mellerix_alerts");
                }
            }
        }

        private void InitializeAppCenter()
        {
            string key;
            // Any platform string other than "Android" gets the iOS key.
            bool isAndroid = Container.Resolve<IEssentialsService>().DevicePlatform == "Android";
            key = isAndroid ? "android=<app-center-android-secret>;" : "ios=<app-center-ios-secret>;";

            AppCenter.Start(key, typeof(Analytics), typeof(Crashes));
        }

        private void LogUnobservedTaskExceptions()
        {
            // The handler only logs the exception's message and the exception itself.
            TaskScheduler.UnobservedTaskException += (sender, e) =>
            {
                _loggerService.Error(e.Exception.Message, e.Exception);
            };
        }

        private void SubsribeEvents()
        {
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        private void InitializePushNotifications()
        {
            CrossFirebasePushNotification.Current.OnNotificationReceived += OnPushNotificationReceived;
            CrossFirebasePushNotification.Current.OnTokenRefresh += OnTokenRefreshed;
            CrossFirebasePushNotification.Current.OnNotificationDeleted += OnNotificationDeleted;
        }

        /// <summary>
        /// The body is logged when the payload has one, and null otherwise.
        /// </summary>
        private void OnNotificationDeleted(object source, FirebasePushNotificationDataEventArgs e)
        {
            if (e.Data.ContainsKey("body"))
                _loggerService.Log("Push Notification Dismissed", e.Data["body"].ToString());
            else
                _loggerService.Log("Push Notification Dismissed", null);
        }

        /// <summary>
        /// This handler is attached and removed together with the others, but it does nothing with
        /// the new token.
        /// </summary>
        private void OnTokenRefreshed(object source, FirebasePushNotificationTokenEventArgs e) { }

        /// <summary>
        /// A payload of {title: Hi} produces "Push notification received:\n\tCustom
        /// data:\n&gt;&gt;&gt; [title:Hi]\n".
        /// </summary>
        private void OnPushNotificationReceived(object source, FirebasePushNotificationDataEventArgs e)
        {
            var notificationText = $"Push notification received:";

            if (e.Data != null)
            {
                notificationText += "\n\tCustom data:\n";

                foreach (var key in e.Data.Keys)
                    notificationText += string.Format(">>> [{0}:{1}]\n", key, e.Data[key]);
            }

            _loggerService.Log("Push Notification Received", notificationText);
        }

        /// <summary>
        /// Removes exactly the handlers added in SubsribeEvents and InitializePushNotifications.
        /// </summary>
        private void UnsubsribeEvents()
        {
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;

            CrossFirebasePushNotification.Current.OnNotificationReceived -= OnPushNotificationReceived;
            CrossFirebasePushNotification.Current.OnTokenRefresh -= OnTokenRefreshed;
            CrossFirebasePushNotification.Current.OnNotificationDeleted -= OnNotificationDeleted;
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // The toast appears for None, Unknown and Local access, but not for Internet or
            // ConstrainedInternet. MainPage?. skips the toast when no page exists yet, and 3000 is
            // the display time in milliseconds.
            if (Connectivity.NetworkAccess == NetworkAccess.None || Connectivity.NetworkAccess == NetworkAccess.Unknown || Connectivity.NetworkAccess == NetworkAccess.Local)
                MainPage?.DisplayToastAsync("Connection lost. Try again later.", 3000);
        }

        /// <summary>
        /// Builds levels 1 to 5, each with its hex color and its impact descriptions. They are
        /// stored once under "flood-scale-stages".
        /// </summary>
        private Stage[] PopulateStages()
        {
            return new Stage[5]
            {
                new Stage(1, Color.FromHex("#2b9d0b"), new[] { "Nuisance street flooding", "Frontage road flooding", "Minor isolated impacts" }),
                new Stage(2, Color.FromHex("#e7b301"), new[] { "Localized flash flooding", "Impact isolated to certain areas (i.e. only Katy)" }),
                new Stage(3, Color.FromHex("#e17d02"), new[] { "Significant flash flooding", "100s of homes flooded", "Long-duration event" }),
                new Stage(4, Color.FromHex("#dd0605"), new[] { "Significant flooding", "1000s of homes flooded", "Partial city shutdown" }),
                new Stage(5, Color.FromHex("#73157a"), new[] { "Massive & severe event", "100,000s of homes flooded", "Multi-day city shutdown" })
            };
        }

        protected override void CleanUp()
        {
            // The handlers are detached before the base cleanup runs.
            UnsubsribeEvents();

            base.CleanUp();
        }
    }
}
