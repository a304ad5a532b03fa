/*
 * Drives the home page through the headless host against the sample web. The tests check what it
 * shows for the current city, and that a refresh picks up an edited observation. They check that
 * picking a city loads its weather and stores it as current, and that a failed pick keeps the old
 * city across a restart. They also check that the flood stage is read from the image in the blog's
 * sidebar.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MELLERIX.Example;
using MELLERIX.Models;
using MELLERIX.Services;
using MELLERIX.ViewModels;
using MELLERIX.Views;
using Xunit;

namespace MELLERIX.Tests
{
    public class HomeTests : AppTest
    {
        [Fact]
        public void HomeShowsTheCurrentCitysWeatherFloodStageAndTopPosts()
        {
            // CopySample gives a writable copy of the sample web, so tests can edit responses on
            // disk while the app runs.
            var web = CopySample();
            Launched();
            Host.Start(web);

            var texts = Host.Texts();
            foreach (var text in new[] { "Houston", "82°F", "Partly Cloudy", "H 86° L 74°", "Humidity 74%", "Dew point 71°F", "Wind SSE 12 mph", "Heat Index 86°F", "Flood Stage 2", "Localized flash flooding" })
                Assert.Contains(text, texts);
            var home = (MainPageViewModel)Host.Find<MainPage>(Host.TopPage).BindingContext;
            // The current weather carries 24 hourly and 7 daily entries.
            Assert.Equal(24, home.CurrentWeather.Next24Hours.Length);
            Assert.Equal(7, home.CurrentWeather.Next7Days.Length);
            Assert.Equal(new[] { "Flood Watch for Tuesday as heavy rain returns", "Tropics: a quiet Gulf for now, one wave to watch", "First real cold front of the season arrives Wednesday" },
                home.TopNews.Select(p => p.Title));

            var observation = Path.Combine(web, "api.weather.gov", "stations", "KIAH", "observations", "latest");
            // The observation file is edited in place, so the new condition can only show if
            // "refresh" fetches it again.
            File.WriteAllText(observation, File.ReadAllText(observation).Replace("Partly Cloudy", "Heavy Rain"));
            Host.Run("refresh");
            Assert.True(Shows("Heavy Rain"));

            Host.Run("tap:Tropics: a quiet Gulf");
            Assert.IsType<NewsDetailPage>(Host.TopPage);
            Assert.True(Shows("Casey Moreno"));
        }

        [Fact]
        public void PickingAnotherCityLoadsItsWeatherAndKeepsItAsCurrent()
        {
            Launched();
            Host.Start();

            Host.Run("tap:Houston");
            // The city is picked under de-DE, where the decimal separator is a comma. The latitude
            // check below shows 29.5858 still comes through unchanged.
            using (Culture("de-DE"))
                Host.Run("popup:Hobby");

            Assert.True(Shows("78°F"));
            Assert.True(Shows("Mostly Cloudy"));
            Assert.Equal("Hobby", Resolve<ICacheService>().Device.GetObject<Location>("current_location").City);
            Assert.Equal(29.5858, Resolve<ILocationProvider>().CurrentLocation.Point.Latitude);

            // With no network, picking Conroe fails. The loading flag must still be cleared, and
            // the stored city must stay Hobby, as the restart below shows.
            Host.Run("network:None");
            Host.Run("tap:Hobby");
            Host.Run("popup:Conroe");
            Assert.False(((MainPageViewModel)Host.Find<MainPage>(Host.TopPage).BindingContext).IsLoadingWeather);
            Host.Stop();

            Host.Start();
            Assert.Equal("Hobby", Resolve<ILocationProvider>().CurrentLocation.City);
        }

        [Theory]
        [InlineData("<div id=\"right-sidebar\"><aside><img src=\"https://weather-blog.example/mellerix-flood-scale-widget-s4.png\"></aside></div>", 4)]
        [InlineData("<div id=\"right-sidebar\"><aside><img src=\"https://weather-blog.example/other-widget-s4.png\"></aside></div>", 0)]
        [InlineData("<div id=\"right-sidebar\"><aside>No image</aside></div>", 0)]
        public async Task FloodStageIsReadFromTheBlogsSidebarWidget(string page, int stage)
        {
            var web = CopySample();
            File.WriteAllText(Path.Combine(web, "weather-blog.example", "index"), $"<html><body>{page}</body></html>");
            Launched();
            Host.Start(web);

            var result = await Resolve<IWeatherService>().GetFloodStage();

            Assert.Equal(stage, result.Scale);
            // The home page shows the flood stage text only when the stage is above 0.
            Assert.Equal(stage > 0, Shows($"Flood Stage {stage}"));
        }
    }
}
