/*
 * Tests the NWS tab: the forecast discussion sections in a fixed order with the product timestamp
 * last, and the active alerts shown as collapsed expanders. It checks refresh and the settings
 * entry. It also checks how GetAlerts treats incomplete JSON versus a failed fetch, and how the
 * root page's badge text follows published alert lists.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MELLERIX.Example;
using MELLERIX.Models;
using MELLERIX.Services;
using MELLERIX.ViewModels;
using MELLERIX.Views;
using Prism.Events;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xunit;

namespace MELLERIX.Tests
{
    public class NwsTests : AppTest
    {
        [Fact]
        public async Task NwsShowsTheDiscussionInOrderWithItsTimestampAndTheActiveAlerts()
        {
            var web = CopySample();
            Launched();
            Host.Start(web);
            Host.Run("tab:2");
            var texts = Host.Texts();

            // The discussion headings appear in this order on the page, not in the order they have
            // in the product text.
            Assert.Equal(new[] { "SHORT TERM", "LONG TERM", "AVIATION", "MARINE" }, texts.Where(t => new[] { "SHORT TERM", "LONG TERM", "AVIATION", "MARINE" }.Contains(t)));
            Assert.Equal("1012 PM CDT Mon Oct 14 2030", texts.Last());
            Assert.Contains("Active Alerts", texts);
            // Each of the two alerts is an expander that starts collapsed, so its instructions
            // stay hidden until its header is tapped.
            Assert.Equal(2, All(Host.TopPage).OfType<Expander>().Count());
            Assert.DoesNotContain("Instructions", texts);

            var expander = Host.Find<Expander>(Host.TopPage);
            expander.Header.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(expander.Header);
            Assert.True(expander.IsExpanded);
            Assert.Contains("Instructions", Host.Texts());

            // Every product file gets a new time, so the refreshed timestamp can only come from
            // fetching the product again.
            foreach (var product in Directory.GetFiles(Path.Combine(web, "api.weather.gov", "products")))
                File.WriteAllText(product, File.ReadAllText(product).Replace("1012 PM CDT", "415 AM CDT"));
            Host.Run("refresh");
            Assert.Equal("415 AM CDT Mon Oct 14 2030", Host.Texts().Last());
            Assert.Equal("FXUS64", ((NwsFeedPageViewModel)All(Host.TopPage).OfType<NwsFeedPage>().Single().BindingContext).AFD.WmoCollectiveId);

            Host.Run("settings");
            Assert.IsType<SettingsPage>(Host.TopPage);

            // The cached product id is removed and the type listing is emptied, so GetLatestAFD
            // has no product left to find and gives null.
            Resolve<ICacheService>().Device.Remove("hgx_afd_product_id");
            File.WriteAllText(Path.Combine(web, "api.weather.gov", "products", "types", "AFD", "locations", "HGX"), "{\"@graph\":[]}");
            Assert.Null(await Resolve<IWeatherService>().GetLatestAFD("HGX"));
        }

        [Fact]
        public async Task AlertsWithoutFeaturesOrPropertiesAreNoneAndHideTheCardButAFailedFetchKeepsThem()
        {
            var web = CopySample();
            var zone = Path.Combine(web, "api.weather.gov", "alerts", "active", "zone", "TXZ213");
            Launched();
            Host.Start(web);
            var weather = Resolve<IWeatherService>();
            var root = (RootPageViewModel)Host.TopPage.BindingContext;
            var frame = All(Host.TopPage).OfType<NwsFeedPage>().SelectMany(All).OfType<Frame>().Single();
            Assert.True(frame.IsVisible);

            // One feature lacks a sent time and the other lacks properties. GetAlerts gives an
            // empty list, the alerts card is hidden and the badge is cleared.
            File.WriteAllText(zone, "{\"features\":[{\"id\":\"a\",\"properties\":{\"event\":\"Flood Watch\"}},{\"id\":\"b\"}]}");
            Assert.Empty(await weather.GetAlerts("TXZ213"));
            Assert.False(frame.IsVisible);
            Assert.Equal("", root.AlertsBadgeText);

            File.WriteAllText(zone, "{\"features\":[{\"id\":\"a\",\"properties\":{\"event\":\"Flood Watch\",\"sent\":\"2030-10-14T15:42:00-05:00\"}}]}");
            Alert alert;
            // The sent time is parsed under de-DE and must still give the exact instant with its
            // -05:00 offset.
            using (Culture("de-DE"))
                alert = (await weather.GetAlerts("TXZ213")).Single();
            Assert.Equal(("Flood Watch", System.DateTimeOffset.Parse("2030-10-14T15:42:00-05:00")), (alert.Event, alert.Sent));
            Assert.True(frame.IsVisible);

            // JSON with no features array also gives an empty list.
            File.WriteAllText(zone, "{\"type\":\"FeatureCollection\"}");
            Assert.Empty(await weather.GetAlerts("TXZ213"));

            // With the file gone the fetch fails, and GetAlerts gives null instead of an empty
            // list. The badge keeps the count published just before, so a failed fetch does not
            // clear the alerts shown.
            File.Delete(zone);
            Resolve<IEventAggregator>().GetEvent<AlertsReceivedEvent>().Publish(new[] { alert });
            Assert.Null(await weather.GetAlerts("TXZ213"));
            Assert.Equal("1", root.AlertsBadgeText);
        }

        [Fact]
        public void TheBadgeCountsAlertsUpTo99AndClearsWithNone()
        {
            Launched();
            Host.Start();
            var root = (RootPageViewModel)Host.TopPage.BindingContext;
            var alerts = Resolve<IEventAggregator>().GetEvent<AlertsReceivedEvent>();

            // 150 alerts are counted but the text is capped at "99". The elements may be null,
            // because only the length is counted.
            alerts.Publish(new Alert[150]);
            Assert.Equal("99", root.AlertsBadgeText);
            Assert.True(Shows("99"));
            alerts.Publish(new Alert[0]);
            Assert.Equal("", root.AlertsBadgeText);
        }
    }
}
