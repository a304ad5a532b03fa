/*
 * Shows one news item passed by navigation under "news_items_key". It copies the item's title,
 * creator, date, image URL and content into bindable properties. It also wraps the content in an
 * HTML page that links default.css, for a web view. The share and open-in-browser commands both
 * act on the item's Link.
 */
using Prism.Commands;
using Prism.Navigation;
using MELLERIX.Localization;
using MELLERIX.Models;
using MELLERIX.Services;
using System;
using Xamarin.Forms;

namespace MELLERIX.ViewModels
{
    public class NewsDetailPageViewModel : BaseViewModel
    {
        private string creator;
        private DateTimeOffset publicationDate;
        private string imageUrl;
        private string html;
        private HtmlWebViewSource content;
        private readonly IEssentialsService _essentialsService;

        public NewsDetailPageViewModel(IFileService fileService, IEssentialsService essentialsService, ILoggerService loggerService): base(loggerService)
        {
            _essentialsService = essentialsService;
            // The base URL is the CSS file path, so the relative "default.css" link in the wrapped
            // page resolves against it. The same object is kept, and OnNavigatedTo only changes
            // its Html.
            Content = new HtmlWebViewSource
            {
                BaseUrl = fileService.GetCssFilePath(),
            };

            ShareCommand = new DelegateCommand(OnShareTapped);
            OpenInBrowserCommand = new DelegateCommand(OnOpenInBrowserCommandTapped);
        }

        /// <summary>
        /// CurrentNewsItem is set only in OnNavigatedTo; both commands read its Link.
        /// </summary>
        private async void OnOpenInBrowserCommandTapped()
        {
            await _essentialsService.OpenLauncher(CurrentNewsItem.Link).ConfigureAwait(true);
        }

        private async void OnShareTapped()
        {
            await _essentialsService.ShareUri(CurrentNewsItem.Link, en_us.SharePost);
        }

        public FeedItem CurrentNewsItem { get; private set; }
        public DelegateCommand ShareCommand { get; }
        public DelegateCommand OpenInBrowserCommand { get;}
        public string Creator 
        {
            get => creator;
            private set => SetProperty(ref creator, value);
        }
        public DateTimeOffset PublicationDate 
        {
            get => publicationDate;
            private set => SetProperty(ref publicationDate, value);
        }
        public string ImageUrl
        {
            get => imageUrl;
            private set => SetProperty(ref imageUrl, value);
        }
        public string HTML
        {
            get => html;
            private set => SetProperty(ref html, value);
        }

        public HtmlWebViewSource Content
        {
            get => content;
            private set => SetProperty(ref content, value);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Without the key, every property keeps its earlier value.
            if (parameters.ContainsKey("news_items_key"))
            {
                CurrentNewsItem = parameters.GetValue<FeedItem>("news_items_key");

                Title = CurrentNewsItem.Title;
                Creator = CurrentNewsItem.Creator;
                PublicationDate = CurrentNewsItem.PublicationDate;
                ImageUrl = CurrentNewsItem.ImageUrl;
                Content.Html = "<html><head><link href=\"default.css\" rel=\"stylesheet\" type=\"text/css\" /></head><body>" + CurrentNewsItem.Content + "</body></html>";
                // HTML keeps the raw item content, while Content holds it wrapped in the styled
                // page.
                HTML = CurrentNewsItem.Content;

                LoggerService.Log("Post visits", Title);
            }
        }
    }
}
