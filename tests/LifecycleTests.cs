/*
 * Covers app startup and shutdown, push handling, resume, connectivity loss and a few standalone
 * controls. Startup must store the flood stages and reset an old string value of
 * keep_posts_for_key. It must also subscribe push topics according to two preferences and start
 * AppCenter with analytics and crashes. Analytics events are read back through Logged to check
 * what startup and pushes reported. After Host.Stop, connectivity changes and push events must no
 * longer reach the app.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MELLERIX.Controls;
using MELLERIX.Example;
using MELLERIX.Helpers;
using MELLERIX.Models;
using MELLERIX.Services;
using MELLERIX.ViewModels;
using MELLERIX.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Plugin.FirebasePushNotification;
using Prism.Commands;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Headless;
using Xunit;

namespace MELLERIX.Tests
{
    public class LifecycleTests : AppTest
    {
        /// <summary>
        /// Gives the "message" property of each sent analytics event with the given name, or null
        /// for an event that has none.
        /// </summary>
        private static IEnumerable<string> Logged(string name) =>
            Analytics.SentEvents.Where(e => e.Name == name).Select(e => e.Properties.TryGetValue("message", out var m) ? m : null);

        [Fact]
        public void StartupStoresStagesFixesOldKeepPostsValuesSubscribesTopicsAndStartsAppCenter()
        {
            // keep_posts_for_key is stored here as the string "2 weeks", although elsewhere it
            // holds a number of days. Startup must replace it with 0 and log an info event.
            Preferences.Set("keep_posts_for_key", "2 weeks");
            Host.Start();

            Assert.Equal(5, Resolve<ICacheService>().Device.GetObject<Stage[]>("flood-scale-stages").Length);
            Assert.Equal(0, Preferences.Get("keep_posts_for_key", -1));
            Assert.Contains("Fixed type issue mentioned in ADO item 443", Logged("Info"));
            Assert.Equal(new[] { "mellerix_alerts", "new_posts" }, CrossFirebasePushNotification.Manager.SubscribedTopics.OrderBy(t => t));
            Assert.Equal("android=<app-center-android-secret>;", AppCenter.AppSecret);
            Assert.Equal(new[] { typeof(Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes) }, AppCenter.Services);
            Host.Stop();

            // Reset clears the push manager's subscriptions between starts, so each start's topics
            // are checked from an empty list.
            CrossFirebasePushNotification.Reset();
            // Turning mellerix_notification off leaves only new_posts. Turning push_notifications
            // off below leaves no topics at all.
            Preferences.Set("mellerix_notification", false);
            Host.Start();
            Assert.Equal(new[] { "new_posts" }, CrossFirebasePushNotification.Manager.SubscribedTopics);
            Host.Stop();

            CrossFirebasePushNotification.Reset();
            Preferences.Set("push_notifications", false);
            Host.Start();
            Assert.Empty(CrossFirebasePushNotification.Manager.SubscribedTopics);
        }

        [Fact]
        public void PushesAreLoggedAndAnOpenedPushOpensItsPostFetchingNewsWhenNeeded()
        {
            var web = CopySample();
            Launched();
            Host.Start(web);

            Host.Run("push:received:Storms tonight");
            // A received push is logged with its custom data dumped line by line. A dismissed push
            // is logged with only its body.
            Assert.Contains("Push notification received:\n\tCustom data:\n>>> [body:Storms tonight]\n", Logged("Push Notification Received"));
            Host.Run("push:dismissed:Storms tonight");
            Assert.Equal(new[] { "Storms tonight" }, Logged("Push Notification Dismissed"));

            // An opened push matches a post by title prefix and opens it. Going back lands on tab
            // 1, the news tab.
            Host.Run("push:opened:How the flood");
            Assert.Equal("How the flood scale works", ((NewsDetailPageViewModel)Host.TopPage.BindingContext).CurrentNewsItem.Title);
            Host.Run("back");
            Assert.Equal(1, Host.Find<TabView>(Host.TopPage).SelectedIndex);

            var feed = Path.Combine(web, "weather-news.example", "feed", "index");
            File.WriteAllText(feed, File.ReadAllText(feed).Replace("Hurricane season recap so far", "Brand new post"));
            // "Brand new post" is not among the posts already loaded, so opening it makes the app
            // fetch the feed again before it can show the post.
            Host.Run("push:opened:Brand new");
            Assert.Equal("Brand new post", ((NewsDetailPageViewModel)Host.TopPage.BindingContext).CurrentNewsItem.Title);
        }

        [Fact]
        public void ResumeAfterTwoMinutesFetchesNewsAndReloadsHomeAndNews()
        {
            var web = CopySample();
            Launched();
            Host.Start(web);
            var cache = Resolve<ICacheService>().Device;
            var feed = Path.Combine(web, "weather-news.example", "feed", "index");
            File.WriteAllText(feed, File.ReadAllText(feed).Replace("Flood Watch for Tuesday as heavy rain returns", "Flood Warning issued"));

            // last_refreshed is one minute old, which is under the two-minute threshold, so resume
            // must not fetch and the edited headline stays hidden.
            cache.AddOrUpdateValue("last_refreshed", DateTime.UtcNow.AddMinutes(-1));
            Host.Run("resume");
            Assert.False(Shows("Flood Warning issued"));

            // At three minutes old, resume fetches the news and stamps last_refreshed with the
            // current time. Both the home page and the news tab then show the new headline.
            cache.AddOrUpdateValue("last_refreshed", DateTime.UtcNow.AddMinutes(-3));
            Host.Run("resume");
            Assert.True(Shows("Flood Warning issued"));
            Assert.True(DateTime.UtcNow - cache.GetObject<DateTime>("last_refreshed") < TimeSpan.FromMinutes(1));
            Host.Run("tab:1");
            Assert.True(Shows("Flood Warning issued"));
        }

        [Fact]
        public void LosingTheConnectionShowsAToastUntilTheAppEnds()
        {
            Launched();
            Host.Start();

            Host.Run("network:Local");
            // Dropping to local access shows a single toast. Coming back to internet access adds
            // none.
            Host.Run("network:Internet");
            Assert.Equal(new[] { "Connection lost. Try again later." }, Xamarin.CommunityToolkit.Headless.Toasts);

            Host.Stop();
            // After Stop, this connectivity drop and the push events must add no toast and no log
            // entries.
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            CrossFirebasePushNotification.Manager.Receive(new Dictionary<string, object> { { "body", "late" } });
            CrossFirebasePushNotification.Manager.Dismiss(new Dictionary<string, object> { { "body", "late" } });
            Assert.Single(Xamarin.CommunityToolkit.Headless.Toasts);
            Assert.Empty(Logged("Push Notification Received"));
            Assert.Empty(Logged("Push Notification Dismissed"));
        }

        [Fact]
        public void TranslationGivesTheStringOrTheKeyItself()
        {
            Assert.Equal("Learn more", new TranslationExtension { Text = "LearnMore" }.ProvideValue(null));
            Assert.Equal("NoSuchKey", new TranslationExtension { Text = "NoSuchKey" }.ProvideValue(null));
            // Unlike the key cases above, a translation with no Text gives the empty string.
            Assert.Equal("", new TranslationExtension().ProvideValue(null));
        }

        [Fact]
        public void CircleButtonRunsItsCommandWhenTapped()
        {
            // HeadlessForms.Init alone is enough to build and tap the control, without starting
            // the app host.
            HeadlessForms.Init();
            var tapped = 0;
            var button = new CircleButton { Command = new DelegateCommand(() => tapped++) };

            button.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(button);

            Assert.Equal(1, tapped);
        }

        [Fact]
        public void TabViewControlTemplateBuildsItsContent()
        {
            Host.Start();

            // The template is built on the headless main thread, and its content must be a
            // StackLayout.
            Assert.IsType<StackLayout>(HeadlessForms.OnMainThread(() => new TabViewControlTemplate()).Content);
        }

        [Fact]
        public void RadarPopupShowsItsSource()
        {
            HeadlessForms.Init();
            var source = ImageSource.FromFile("radar.gif");

            var popup = new RadarPopup { Source = source };

            // The popup passes the same ImageSource instance to its Image content.
            Assert.Same(source, ((Image)popup.Content).Source);
        }
    }
}
