/*
 * Tests app startup through a test host: first-launch onboarding, push registration, and tab
 * switching on the root page. Each test starts the host, drives it with text commands such as
 * "tap:" and "tab:", and checks the top page, the visible texts or view-model state. Stopping and
 * restarting within one test keeps what earlier starts recorded, so only the first start shows
 * onboarding.
 */
using System;
using MELLERIX.Example;
using MELLERIX.Models;
using MELLERIX.ViewModels;
using MELLERIX.Views;
using Plugin.FirebasePushNotification;
using Prism.Events;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xunit;

namespace MELLERIX.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void FirstLaunchOnboardsLaterLaunchGoesHomeNewerVersionOnboardsAgain()
        {
            Host.Start();
            Assert.IsType<OnboardingPage>(Host.TopPage);
            Assert.Equal(new[] { "Houston Weather", "Current conditions, hourly and weekly forecasts for your city.", "[Continue]" }, Host.Texts());
            Host.Stop();

            Host.Start();
            Assert.IsType<RootPage>(Host.TopPage);
            Host.Stop();

            // Raising the app version makes the next start onboard again. The variable is
            // process-wide and is not reset here.
            Environment.SetEnvironmentVariable("MELLERIX_APP_VERSION", "1.10.0");
            Host.Start();
            Assert.IsType<OnboardingPage>(Host.TopPage);
        }

        [Fact]
        public void OnboardingStepsRegisterForPushAndReturnToRoot()
        {
            Host.Start();

            Host.Run("tap:Continue");
            Assert.True(Shows("Forecast News"));
            Assert.Equal(0, CrossFirebasePushNotification.Manager.RegisterCount);

            Host.Run("tap:Continue");
            Assert.True(Shows("Stay Alerted"));
            // Registration happens on the second Continue, not the first, so the count goes from 0
            // to 1 only here.
            Assert.Equal(1, CrossFirebasePushNotification.Manager.RegisterCount);

            Host.Run("tap:Let's Go");
            Assert.IsType<RootPage>(Host.TopPage);
        }

        [Fact]
        public void TabsShowOneRegionAndTheAlertsTabClearsItsBadge()
        {
            Launched();
            Host.Start();
            // This cast throws InvalidCastException unless the start lands on RootPage.
            var root = (RootPage)Host.TopPage;
            // Regions are listed in tab order 0, 1, 2, so each visibility array below is indexed
            // by tab.
            var regions = new[] { root.FindByName<ContentView>("HomeContent"), root.FindByName<ContentView>("NewsContent"), root.FindByName<ContentView>("NwsContent") };
            Assert.Equal("2", ((RootPageViewModel)root.BindingContext).AlertsBadgeText);
            Assert.True(Shows("Flood Stage 2"));

            Host.Run("tab:1");
            Assert.Equal(new[] { false, true, false }, Array.ConvertAll(regions, r => r.IsVisible));
            Assert.True(Shows("How the flood scale works"));

            Host.Run("tab:2");
            Assert.Equal(new[] { false, false, true }, Array.ConvertAll(regions, r => r.IsVisible));
            // Opening the alerts tab clears the badge from "2" to an empty string.
            Assert.Equal("", ((RootPageViewModel)root.BindingContext).AlertsBadgeText);

            // Publishing the event selects a tab without a tap. Both the TabView index and the
            // region visibility must follow it.
            Resolve<IEventAggregator>().GetEvent<SelectTabAtEvent>().Publish(0);
            Assert.Equal(0, root.FindByName<TabView>("MainTab").SelectedIndex);
            Assert.Equal(new[] { true, false, false }, Array.ConvertAll(regions, r => r.IsVisible));
        }
    }
}
