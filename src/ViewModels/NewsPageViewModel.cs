/*
 * Lists cached news grouped by category and filters it by the selected category. LoadCache reads
 * the cached list under "news_items_key" and rebuilds the News dictionary keyed by category name.
 * It appends unseen category names to Categories, which starts with a selected "All" entry.
 * Navigation uses the cache when present, otherwise fetches, then Reset selects the first
 * category. Refresh refetches and resets, only after the first navigation completes.
 * CacheUpdatedEvent refetches without resetting, so FilteredNews keeps its earlier contents.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Regions;
using Prism.Regions.Navigation;
using MELLERIX.Models;
using MELLERIX.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace MELLERIX.ViewModels
{
    public class NewsPageViewModel : BaseViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly INewsService _newsService;
        private readonly ICacheService _cacheService;
        private readonly IEventAggregator _eventAggregator;
        private bool _isInitialized;

        /// <summary>
        /// Starts empty so that filtering on "All" before any load gives an empty list.
        /// </summary>
        private List<FeedItem> _allNews = new List<FeedItem>();
        private ObservableCollection<FeedItem> _filteredNews;
        private ObservableCollection<Category> _categories;

        /// <summary>
        /// Cleared and refilled on each LoadCache, while Categories only ever grows. A category
        /// with no items after a reload keeps its entry and filters to an empty list.
        /// </summary>
        public Dictionary<string, List<FeedItem>> News { get; set; } = new Dictionary<string, List<FeedItem>>();

        public NewsPageViewModel(INavigationService navigationService, 
            INewsService newsService,
            ICacheService cacheService,
            IEventAggregator eventAggregator,
            ILoggerService loggerService) : base(loggerService)
        {
            Title = Localization.en_us.NewsPageTitle;
            _navigationService = navigationService;
            _newsService = newsService;
            _cacheService = cacheService;
            _eventAggregator = eventAggregator;

            CategorySelected = new DelegateCommand<Category>(OnCategorySelected);
            NewsItemTapped = new DelegateCommand<FeedItem>(OnNewsItemTapped);
            // "All" stays first, which is what Reset relies on. A feed category also named "All"
            // would be grouped in News and then shown alone, because FilterByCategory checks News
            // before the "All" case.
            Categories = new ObservableCollection<Category>() {new Category("All", true)};
            RefreshCommand = new DelegateCommand(OnRefreshed);

            _eventAggregator.GetEvent<CacheUpdatedEvent>().Subscribe(OnCacheUpdated);
        }

        private async void OnCacheUpdated()
        {
            await RunTask(LoadNews());
        }

        public ObservableCollection<FeedItem> FilteredNews
        {
            get => _filteredNews;
            private set
            {
                SetProperty(ref _filteredNews, value);
            }
        }
        public ObservableCollection<Category> Categories
        {
            get => _categories;
            private set
            {
                SetProperty(ref _categories, value);
            }
        }

        public DelegateCommand<Category> CategorySelected { get; }
        public DelegateCommand<FeedItem> NewsItemTapped { get; }
        public DelegateCommand RefreshCommand { get; }


        public override async void OnNavigatedTo(INavigationContext navigationContext)
        {
            // If news is still missing after the fetch, LoadCache throws MissingMemberException
            // from inside LoadNews.
            if(_cacheService.Device.Exists("news_items_key"))
            {
                LoadCache();
            }
            else
            {
                await RunTask(LoadNews());
            }

            // Reset shows all posts and selects "All", so the highlighted category matches the
            // list.
            Reset();
            // Refresh stays ignored for a further 100 ms after the first load.
            await Task.Delay(TimeSpan.FromMilliseconds(100));
            _isInitialized = true;
        }

        private async void OnRefreshed()
        {
            if (_isInitialized is false)
                return;

            await RunTask(LoadNews());
            Reset();
        }

        private async void OnNewsItemTapped(FeedItem newsItem)
        {
            if (newsItem is null)
                return;

            
            var param = new NavigationParameters { { "news_items_key", newsItem } };
            var result = await _navigationService.NavigateAsync("NewsDetailPage", param);

            if (!result.Success)
            {
                Console.WriteLine(result.Exception);
                Debugger.Break();
            }
        }

        private async Task LoadNews()
        {
            await _newsService.GetNews();
            LoadCache();
        }

        private void LoadCache()
        {
            if (!_cacheService.Device.Exists("news_items_key"))
            {
                // LoadNews reaches this with no prior Exists check, so a fetch that writes nothing
                // raises here.
                throw new MissingMemberException("Cache does not contain 'news_items_key'");
            }

            _allNews = _cacheService.Device.GetObject<List<FeedItem>>("news_items_key");
            News.Clear();

            // Categories in order A, B, A give News {A: [first, third], B: [second]} and append A
            // then B after "All", in first-seen order.
            foreach (var item in _allNews)
            {
                var cat = item.Category;
                if (News.ContainsKey(cat.Name))
                {
                    News[cat.Name].Add(item);
                }
                else
                {
                    News.Add(
                        cat.Name,
                        new List<FeedItem>() { item });
                }

                // Matched by name, so a new Category object with an existing name is not added
                // twice.
                if (Categories.Count(c => c.Name == cat.Name) == 0)
                {
                    Categories.Add(new Category(cat.Name));
                }
            }
        }

        private void Reset()
        {
            OnCategorySelected(Categories.First());
        }

        /// <summary>
        /// A name present in News wins. Null or "All" shows every item. Any other name yields an
        /// empty collection. A new collection is built each time.
        /// </summary>
        private void FilterByCategory(Category category)
        {
            if (category != null && News.ContainsKey(category.Name))
            {
                FilteredNews = new ObservableCollection<FeedItem>(News[category.Name]);
            }
            else if (category == null || category.Name == "All")
            {
                FilteredNews = new ObservableCollection<FeedItem>(_allNews);
            }
            else
            {
                FilteredNews = new ObservableCollection<FeedItem>();
            }
        }

        /// <summary>
        /// Matching is by name. The passed object is marked selected even if it is not the instance
        /// held in Categories.
        /// </summary>
        private void OnCategorySelected(Category category)
        {
            if (category is null)
                return;

            foreach (var cat in Categories)
            {
                if (cat.Name != category.Name)
                    cat.IsSelected = false;
            }

            category.IsSelected = true;

            FilterByCategory(category);
        }

        private void LoadSampleCategories()
        {
            Categories.Add(new Category("Announcements"));
            Categories.Add(new Category("Weather Whys"));
            Categories.Add(new Category("Houston"));
            Categories.Add(new Category("Snow Storm"));
            Categories.Add(new Category("Harvey"));
            Categories.Add(new Category("Hurricane Season"));
        }

    }
}
