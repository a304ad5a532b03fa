/*
 * Tests the news tab, the news service's kept posts and the post detail page. The news tab lists
 * feed posts newest first, filters them with category chips and resets the filter to All on
 * refresh. When merging the cached posts with the feed, the news service keeps only recent extras
 * for the chosen number of days. The detail page shares the post, opens it in the browser, and
 * sends links followed in its web view out to the launcher.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MELLERIX.Example;
using MELLERIX.Models;
using MELLERIX.Services;
using MELLERIX.ViewModels;
using MELLERIX.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace MELLERIX.Tests
{
    public class NewsTests : AppTest
    {
        [Fact]
        public void NewsListsPostsNewestFirstAndAChipFiltersThem()
        {
            var web = CopySample();
            Launched();
            Host.Start(web);
            Host.Run("tab:1");
            var news = Host.Find<NewsPageView>(Host.TopPage);
            var vm = (NewsPageViewModel)news.BindingContext;

            // The categories come from the posts, with "All" first. Five posts are expected,
            // already sorted newest first.
            Assert.True(news.FindByName<ScrollView>("CategoriesCarousel").IsVisible);
            Assert.Equal(new[] { "All", "Forecast", "Tropics", "Flooding" }, vm.Categories.Select(c => c.Name));
            Assert.Equal(vm.FilteredNews.OrderByDescending(p => p.PublicationDate), vm.FilteredNews);
            Assert.Equal(5, vm.FilteredNews.Count);

            Host.Find<RadioButton>(news, r => r.Content.ToString() == "Tropics").IsChecked = true;
            Assert.Equal(new[] { "Tropics" }, vm.FilteredNews.Select(p => p.Category.Name).Distinct());
            Assert.False(Shows("How the flood scale works"));

            Host.Find<RadioButton>(news, r => r.Content.ToString() == "All").IsChecked = true;
            Assert.Equal(5, vm.FilteredNews.Count);

            // Tropics is selected before the refresh, so the assertion below can show the refresh
            // sets the selection back to All.
            Host.Find<RadioButton>(news, r => r.Content.ToString() == "Tropics").IsChecked = true;
            var feed = System.IO.Path.Combine(web, "weather-news.example", "feed", "index");
            // The edit changes the post's time from 13:20 at +0000 to 08:20 at -0500, which is the
            // same instant. It also removes the post's category and description.
            System.IO.File.WriteAllText(feed, System.IO.File.ReadAllText(feed).Replace("Hurricane season recap so far", "Hurricane season ends")
                .Replace("13:20:00 +0000</pubDate>\n\t\t<category><![CDATA[Tropics]]></category>", "08:20:00 -0500</pubDate>")
                .Replace("<description><![CDATA[Twelve named storms have formed so far this season, and Texas has been spared a direct landfall.]]></description>", ""));
            Host.Run("refresh");
            Assert.True(Shows("Hurricane season ends"));
            Assert.Equal("All", vm.Categories.Single(c => c.IsSelected).Name);
            var ends = vm.FilteredNews.Single(p => p.Title == "Hurricane season ends");
            // The parsed date equals 13:20 UTC. A missing category gives an empty name, while a
            // missing description gives null.
            Assert.Equal((DateTimeOffset.Parse("2030-10-11T13:20:00Z"), "", null), (ends.PublicationDate, ends.Category.Name, ends.Description));
        }

        [Fact]
        public async Task KeptPostsStayUntilOlderThanTheChosenWeeksAndDefaultKeepsTheFeed()
        {
            Launched();
            Host.Start();
            var cache = Resolve<ICacheService>().Device;
            var news = Resolve<INewsService>();
            var feed = cache.GetObject<FeedItem[]>("news_items_key");
            // "Old copy" has the same PubId as the feed's first post, so the merge must replace it
            // with the feed's version and not keep both.
            var changed = new FeedItem { Title = "Old copy", PubId = feed[0].PubId, PublicationDate = feed[0].PublicationDate.AddDays(-1), Category = new Category("Forecast") };
            var recent = new FeedItem { Title = "Recent", PubId = 901, PublicationDate = DateTimeOffset.Now.AddDays(-3), Category = new Category("Forecast") };
            var old = new FeedItem { Title = "Old", PubId = 902, PublicationDate = DateTimeOffset.Now.AddDays(-8), Category = new Category("Forecast") };
            cache.AddOrUpdateValue("news_items_key", new[] { changed, recent, old });

            // With 7 days kept, the 3-day-old "Recent" survives after the feed posts, and the
            // 8-day-old "Old" is dropped.
            Preferences.Set("keep_posts_for_key", 7);
            await news.GetNews();
            Assert.Equal(feed.Select(p => p.Title).Append("Recent"), cache.GetObject<FeedItem[]>("news_items_key").Select(p => p.Title));

            // With 0, the default, only the feed posts remain.
            Preferences.Set("keep_posts_for_key", 0);
            await news.GetNews();
            Assert.Equal(feed.Select(p => p.Title), cache.GetObject<FeedItem[]>("news_items_key").Select(p => p.Title));
        }

        [Fact]
        public void APostOpensWithShareAndBrowserAndItsLinksOpenInTheBrowser()
        {
            Launched();
            Host.Start();
            Host.Run("tab:1");
            Host.Run("tap:How the flood scale works");
            var page = (NewsDetailPage)Host.TopPage;
            var post = ((NewsDetailPageViewModel)page.BindingContext).CurrentNewsItem;
            Assert.Contains("How the flood scale works", Host.Texts());
            // The post's HTML content is shown in the page's web view through an
            // HtmlWebViewSource.
            Assert.Contains(post.Content, ((HtmlWebViewSource)Host.Find<WebView>(page).Source).Html);

            Host.Run("tap:Share");
            // Share sends one request titled "Share post" with the post's link.
            Assert.Equal(("Share post", post.Link), (Share.Requests.Single().Title, Share.Requests.Single().Uri));
            Host.Run("tap:Open in browser");
            Assert.Equal(new[] { post.Link }, Launcher.Opened);

            // Following a web link inside the post is cancelled in the web view and opens the link
            // in the launcher instead.
            var inside = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "https://weather-blog.example/other-post/");
            Host.Find<WebView>(page).SendNavigating(inside);
            Assert.True(inside.Cancel);
            Assert.Equal("https://weather-blog.example/other-post/", Launcher.Opened.Last());
            var local = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, "about:blank");
            Host.Find<WebView>(page).SendNavigating(local);
            // about:blank is left to load in the web view and is not cancelled.
            Assert.False(local.Cancel);
        }
    }
}
