/*
 * Tests the settings pages, each reached through OpenSettings from the NWS tab. Keep posts for
 * shows its choices and saves them as days. The notification switches save preferences and change
 * push topics in the background, so those checks poll with WaitFor. The Katy switch springs back
 * and shows a picture on every seventh change. The flood scale page lists the stages, and the
 * About page opens its links and pages.
 */
using System;
using System.Linq;
using System.Threading;
using MELLERIX.Controls;
using MELLERIX.Example;
using MELLERIX.ViewModels;
using MELLERIX.Views;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace MELLERIX.Tests
{
    public class SettingsTests : AppTest
    {
        private static void OpenSettings()
        {
            Launched();
            Host.Start();
            Host.Run("tab:2");
            Host.Run("settings");
        }

        /// <summary>
        /// Polls every 100 ms, up to 50 times (about five seconds). The final assert checks the
        /// condition once more, so a timeout is reported as a failure.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 50 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        [Fact]
        public void KeepPostsForOffersDefaultAndWeeksAndSavesTheChoiceInDays()
        {
            OpenSettings();
            Assert.True(Shows("version 1.0.0"));

            Host.Run("tap:Keep posts for");
            Assert.Equal(new[] { "Default", "1 Week", "2 Weeks" }, Host.Texts().TakeLast(3));
            Host.Run("popup:2 Weeks");

            // "2 Weeks" is saved as 14 days. Its label is shown again after leaving and reopening
            // settings.
            Assert.Equal(14, Preferences.Get("keep_posts_for_key", 0));
            Assert.Equal("2 Weeks", Host.Find<MellerixValueCell>(Host.TopPage).Value);
            Host.Run("back");
            Host.Run("settings");
            Assert.Equal("2 Weeks", Host.Find<MellerixValueCell>(Host.TopPage).Value);
        }

        [Fact]
        public void NotificationTogglesSavePreferencesAndFollowTheirTopics()
        {
            OpenSettings();
            Host.Run("tap:Notifications");
            var push = CrossFirebasePushNotification.Manager;
            // Topics are subscribed in the background after the page opens, so the test waits
            // until all four are there.
            WaitFor(() => push.SubscribedTopics.Length == 4);
            Assert.Equal(new[] { "general", "mellerix_alerts", "new_posts", "nws_alerts" }, push.SubscribedTopics.OrderBy(t => t));

            Host.Run("toggle:New Blog Posts");
            WaitFor(() => !push.SubscribedTopics.Contains("new_posts"));
            // Turning off New Blog Posts drops only the new_posts topic and saves the preference
            // as false.
            Assert.False(Preferences.Get("new_blog_notification", true));

            Host.Run("back");
            Host.Run("tap:Notifications");
            // The fixed sleep lets the reopened page load before its switch and the topics are
            // checked.
            Thread.Sleep(500);
            Assert.False(Host.Find<MellerixSwitchCell>(Host.TopPage, c => c.Text == "New Blog Posts").Value);
            Assert.Equal(new[] { "general", "mellerix_alerts", "nws_alerts" }, push.SubscribedTopics.OrderBy(t => t));

            Host.Run("toggle:Push Notifications");
            WaitFor(() => push.SubscribedTopics.Length == 0);
            Assert.False(Preferences.Get("push_notifications", true));
            // Turning off Push Notifications drops every topic and saves push_notifications as
            // false. mellerix_notification stays true, so turning push back on restores all four
            // topics.
            Assert.True(Preferences.Get("mellerix_notification", false));
            Host.Run("back");
            Assert.IsType<SettingsPage>(Host.TopPage);

            Host.Run("tap:Notifications");
            Thread.Sleep(500);
            Assert.Empty(push.SubscribedTopics);
            Host.Run("toggle:Push Notifications");
            WaitFor(() => push.SubscribedTopics.Length == 4);
            Assert.Equal(new[] { "general", "mellerix_alerts", "new_posts", "nws_alerts" }, push.SubscribedTopics.OrderBy(t => t));
        }

        [Fact]
        public void TheKatyToggleSpringsBackAndEverySeventhChangeShowsThePictureUntilTapped()
        {
            OpenSettings();
            Host.Run("tap:Notifications");
            var katy = Host.Find<MellerixSwitchCell>(Host.TopPage, c => c.Text == "Evacuate Katy");
            var picture = Host.TopPage.FindByName<Image>("EvacuateKatyImage");

            // Each turn-on springs back to off, so one loop counts as two changes. Loops 0 to 2
            // make changes 1 to 6, and loop 3's turn-on is change 7, so only then does the
            // picture's opacity become 1.
            for (var i = 0; i < 4; i++)
            {
                katy.Value = true;
                WaitFor(() => !katy.Value);
                Thread.Sleep(1200);
                Assert.Equal(i == 3 ? 1 : 0, picture.Opacity);
            }

            // Tapping the picture hides it again by setting its opacity back to 0.
            picture.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(picture);
            Assert.Equal(0, picture.Opacity);
        }

        [Fact]
        public void FloodScaleListsTheFiveStagesAndLearnMoreOpensTheScale()
        {
            OpenSettings();
            Host.Run("tap:Flood Scale");

            var stages = ((FloodScalePageViewModel)Host.TopPage.BindingContext).Stages;
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, stages.Select(s => s.Scale));
            // Stage 3's color is 225, 125, 2 in RGB, the same values the cache test stores. Its
            // color box on the page must match.
            Assert.Equal(Color.FromHex("#e17d02"), (Color)stages[2].Color);
            Assert.Equal(Color.FromHex("#e17d02"), Host.Find<BoxView>(Host.TopPage, b => b.Color == Color.FromHex("#e17d02")).Color);
            var texts = Host.Texts();
            // The page opens with its title and description, followed by stage 1's number and
            // condition.
            Assert.Equal(new[] { "Flood Scale", "The flood scale rates a rain event from 1 to 5 by the flooding it is expected to cause.", "1", "Nuisance street flooding" }, texts.Take(4));
            Assert.Contains("Multi-day city shutdown", texts);

            Host.Run("tap:Learn more");
            Assert.Equal(new[] { "https://forecast-blog.example/flood-scale/" }, Launcher.Opened);
        }

        [Fact]
        public void AboutOpensItsLinksTheWelcomeScreensAndTheSoftwareList()
        {
            OpenSettings();
            Host.Run("tap:About MELLERIX App");

            Host.Run("tap:Jordan Ellery");
            Host.Run("tap:Visit Bayline Forecast");
            // The two links open in the order they were tapped.
            Assert.Equal(new[] { "https://www.jordanellery.example", "https://www.baylineforecast.example" }, Launcher.Opened);

            Host.Run("tap:Other Info");
            Assert.IsType<SoftwarePage>(Host.TopPage);
            // Other Info opens SoftwarePage, which lists the libraries used, such as Polly.NET.
            Assert.Contains("Polly.NET", Host.Texts());
            Host.Run("back");
            Host.Run("tap:See Welcome Screens");
            Assert.IsType<OnboardingPage>(Host.TopPage);
        }
    }
}
