/*
 * Tests the cache fallback when the web is unreachable, and the two layers under it. The first
 * layer is DeviceCache, with typed round trips, expiry, replacement and removal. The second is the
 * API service, with its redirect to the local host, its retries, null on a failed request and an
 * exception when offline. The app tests run the host once to fill the cache, then start it again
 * against an empty web so that only cached values can appear.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MELLERIX.Data;
using MELLERIX.Example;
using MELLERIX.Models;
using MELLERIX.Services;
using MELLERIX.ViewModels;
using Xamarin.Essentials;
using Xunit;

namespace MELLERIX.Tests
{
    public class CacheAndApiTests : AppTest
    {
        [Fact]
        public async Task WithTheWebUnreachableTheLastLocationWeatherAndNewsComeFromTheCache()
        {
            Launched();
            Host.Start();
            Host.Stop();

            // The second start serves the web from a new, empty temporary directory. Anything
            // shown after this point must have been stored by the first run.
            Host.Start(Directory.CreateTempSubdirectory("mellerix-empty").FullName);

            Assert.Equal("Houston", Resolve<ILocationProvider>().CurrentLocation.City);
            Assert.True(Shows("82°F"));
            Assert.True(Shows("Flood Watch for Tuesday as heavy rain returns"));
            Host.Run("tab:1");
            Assert.True(Shows("Hurricane season recap so far"));
            // Unlike the location, weather and news, the discussion comes back null here. The feed
            // page's view model must still end up not busy after that failure.
            Assert.Null(await Resolve<IWeatherService>().GetLatestAFD("HGX"));
            Assert.False(((NwsFeedPageViewModel)All(Host.TopPage).OfType<Views.NwsFeedPage>().Single().BindingContext).IsBusy);
        }

        [Fact]
        public void DeviceCacheOverwritesExpiresRemovesAndReadsBackWhatItStored()
        {
            // The cache chain (file service, database, repository) is built by hand, without
            // starting the app host.
            var cache = new DeviceCache(new CacheRepository(new Database(new FileService())));
            var stage = new Stage(3, System.Drawing.Color.FromArgb(225, 125, 2), new[] { "Significant flash flooding" });
            var post = new FeedItem { Title = "Post", PublicationDate = new DateTimeOffset(2030, 10, 14, 9, 30, 0, TimeSpan.FromHours(-5)), Category = new Category("Tropics") };
            var when = new DateTime(2030, 10, 14, 2, 0, 0, DateTimeKind.Utc);

            cache.AddOrUpdateValue("stages", new[] { stage });
            cache.AddOrUpdateValue("posts", new[] { post }.ToList());
            cache.AddOrUpdateValue("when", when);
            cache.AddOrUpdateValue("blob", new byte[] { 1, 2, 3 });
            // Storing "short" again without a lifetime replaces the 50 ms entry. After the 100 ms
            // sleep below, the key therefore still holds "second" instead of having expired.
            cache.AddOrUpdateValue("short", "first", TimeSpan.FromMilliseconds(50));
            cache.AddOrUpdateValue("short", "second");

            var read = cache.GetObject<Stage[]>("stages")[0];
            // Colors are compared by ToArgb, so the round trip is checked on the packed ARGB value
            // rather than on the Color instance.
            Assert.Equal((stage.Scale, stage.Color.ToArgb()), (read.Scale, read.Color.ToArgb()));
            Assert.Equal(stage.Conditions, read.Conditions);
            var readPost = cache.GetObject<FeedItem[]>("posts")[0];
            Assert.Equal((post.Title, post.PublicationDate, post.Category.Name), (readPost.Title, readPost.PublicationDate, readPost.Category.Name));
            Assert.Equal(when, cache.GetObject<DateTime>("when"));
            // The stored DateTime must keep its Utc kind, not only its ticks.
            Assert.Equal(DateTimeKind.Utc, cache.GetObject<DateTime>("when").Kind);
            // The untyped GetObject gives back the stored bytes as they were written.
            Assert.Equal(new byte[] { 1, 2, 3 }, cache.GetObject("blob"));

            Thread.Sleep(100);
            Assert.Equal("second", cache.GetObject<string>("short"));

            // After its 50 ms lifetime has passed, the key reads as absent, and GetObject<int>
            // gives the default 0 instead of failing.
            cache.AddOrUpdateValue("gone", 1, TimeSpan.FromMilliseconds(50));
            Thread.Sleep(100);
            Assert.False(cache.Exists("gone"));
            Assert.Equal(0, cache.GetObject<int>("gone"));

            cache.Remove("when");
            Assert.False(cache.Exists("when"));
            Assert.True(cache.Exists("blob"));
            cache.Clear();
            Assert.False(cache.Exists("blob"));
        }

        [Fact]
        public async Task ApiServiceRedirectsRetriesGivesNullOnFailureAndThrowsOffline()
        {
            Launched();
            Host.Start();
            var api = Resolve<IApiService>();
            var output = new StringWriter();
            // Output is captured because the web's request log lines, which start with "web:", are
            // written to the console. The finally block restores the console even when an
            // assertion fails.
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Null(await api.GetString("https://api.weather.gov/points/0,0?x=1"));
                Assert.Contains("Hobby", await api.GetString("https://api.weather.gov/points/29.5858,-95.4919"));
            }
            finally
            {
                Console.SetOut(console);
            }
            // The missing point must be requested four times (one first try plus three retries)
            // before GetString gives up with null.
            Assert.Equal(1 + 3, output.ToString().Split('\n').Count(l => l.StartsWith("web: 404 /api.weather.gov/points/0,0")));
            // Redirect keeps the host, path and query and places them under the local base
            // address, so the weather.gov points URL becomes the base plus
            // "/api.weather.gov/points/1,2?x=y".
            Assert.Equal(new Uri(Host.Web.BaseAddress + "/api.weather.gov/points/1,2?x=y"), ApiService.Redirect(new Uri("https://api.weather.gov/points/1,2?x=y")));

            // With only local network access, GetString throws OfflineException instead of
            // returning null as it does for a failed request.
            Connectivity.SetNetworkAccess(NetworkAccess.Local);
            await Assert.ThrowsAsync<OfflineException>(() => api.GetString("https://api.weather.gov/points/29.5858,-95.4919"));
        }
    }
}
