// Stand-in for Prism.Forms (not served here): URI page navigation ("A/B/C", "/A" absolute, "?k=v" query),
// navigation parameters and the view model hooks called during navigation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Prism.DryIoc;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModal, bool animated);
        Task<INavigationResult> GoBackAsync();
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        T GetValue<T>(string key);
    }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public NavigationParameters()
        {
        }

        // query: "key=value&k2=v2" (URL-encoded), with or without a leading '?'.
        public NavigationParameters(string query)
        {
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var index = pair.IndexOf('=');
                var key = index < 0 ? pair : pair.Substring(0, index);
                var value = index < 0 ? string.Empty : pair.Substring(index + 1);
                Add(Uri.UnescapeDataString(key), Uri.UnescapeDataString(value));
            }
        }

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        // Missing key: default(T). A value of another type (e.g. text from a query) is converted.
        public T GetValue<T>(string key)
        {
            foreach (var entry in _entries.Where(e => e.Key == key))
            {
                if (entry.Value is T value)
                    return value;
                if (entry.Value == null)
                    return default;
                return (T)Convert.ChangeType(entry.Value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
            }
            return default;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal sealed class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }
        public Exception Exception { get; set; }
    }

    // The navigation service of one page (or of the app when page is null).
    internal sealed class PageNavigationService : INavigationService
    {
        private readonly PrismApplication _app;
        private readonly Page _page;

        public PageNavigationService(PrismApplication app, Page page)
        {
            _app = app;
            _page = page;
        }

        /// <summary>
        /// Overloads without an animated argument navigate without animation in this stub; Prism's
        /// shorter NavigateAsync overloads animate by default.
        /// </summary>
        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, null, false);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, false);

        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModal, bool animated)
        {
            try
            {
                // The query (after the first '?') belongs to the last segment.
                var queryIndex = name.IndexOf('?');
                var path = queryIndex < 0 ? name : name.Substring(0, queryIndex);
                var query = queryIndex < 0 ? string.Empty : name.Substring(queryIndex + 1);
                var absolute = path.StartsWith("/") || _page == null;
                var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (segments.Length == 0)
                    throw new ArgumentException($"No page named in '{name}'.");

                Page root = null;
                Page parent = absolute ? null : _page;
                var navigationPage = absolute ? null : _page as NavigationPage ?? _page.Parent as NavigationPage;
                var created = new List<(object ViewModel, INavigationParameters Parameters)>();

                for (var i = 0; i < segments.Length; i++)
                {
                    var segmentParameters = new NavigationParameters(i == segments.Length - 1 ? query : string.Empty);
                    if (parameters != null)
                        foreach (var entry in parameters)
                            segmentParameters.Add(entry.Key, entry.Value);

                    var (page, viewModel) = CreatePage(segments[i]);
                    (viewModel as IInitialize)?.Initialize(segmentParameters);

                    if (parent == null)
                        root = page;
                    else if (navigationPage != null && useModal != true)
                        await navigationPage.PushAsync(page, animated);
                    else
                    {
                        await parent.Navigation.PushModalAsync(page, animated);
                        navigationPage = null;
                    }

                    if (page is NavigationPage pushedNavigationPage)
                        navigationPage = pushedNavigationPage;
                    parent = page;
                    created.Add((viewModel, segmentParameters));
                }

                if (root != null)
                    _app.MainPage = root;

                // Only OnNavigatedTo is called here; Prism also calls OnNavigatedFrom on the view
                // model being left, a method this INavigationAware does not declare.
                foreach (var (viewModel, segmentParameters) in created)
                    (viewModel as INavigationAware)?.OnNavigatedTo(segmentParameters);

                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                return new NavigationResult { Exception = e };
            }
        }

        // Pops this page's NavigationPage (or its modal stack when it has none).
        public async Task<INavigationResult> GoBackAsync()
        {
            // Pops are never animated here, and the revealed view model gets an empty parameter
            // set; Prism's GoBackAsync animates by default and adds a navigation-mode entry to the
            // parameters it passes.
            try
            {
                var page = _page ?? _app.MainPage;
                var navigationPage = page as NavigationPage ?? page.Parent as NavigationPage;
                Page revealed;

                if (navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
                {
                    await navigationPage.PopAsync(false);
                    revealed = navigationPage.CurrentPage;
                }
                else if (page.Navigation.ModalStack.Count > 0)
                {
                    await page.Navigation.PopModalAsync(false);
                    revealed = page.Navigation.ModalStack.LastOrDefault() ?? _app.MainPage;
                    if (revealed is NavigationPage revealedNavigationPage)
                        revealed = revealedNavigationPage.CurrentPage;
                }
                else
                    throw new InvalidOperationException("There is no page to go back to.");

                (revealed?.BindingContext as INavigationAware)?.OnNavigatedTo(new NavigationParameters());
                return new NavigationResult { Success = true };
            }
            catch (Exception e)
            {
                return new NavigationResult { Exception = e };
            }
        }

        // The page holding an element (null when it is in none).
        internal static Page PageOf(Element element)
        {
            while (element != null && !(element is Page))
                element = element.Parent;
            return (Page)element;
        }

        private (Page Page, object ViewModel) CreatePage(string name)
        {
            if (!_app.ContainerImpl.Pages.TryGetValue(name, out var registration))
                throw new InvalidOperationException($"No page is registered for navigation as '{name}'.");

            var page = (Page)_app.ContainerImpl.Resolve(registration.View, null);
            if (registration.ViewModel == null)
                return (page, null);

            var viewModel = _app.ContainerImpl.Resolve(registration.ViewModel, page);
            page.BindingContext = viewModel;
            return (page, viewModel);
        }
    }
}
