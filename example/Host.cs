using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Plugin.FirebasePushNotification;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Headless;
using WebStandIn;

namespace MELLERIX.Example
{
    /// <summary>
    /// The phone's part: starts the web stand-in and the app, reads what the top page shows and
    /// does what a person would tap, through the same objects.
    /// </summary>
    public static class Host
    {
        public static WebServer Web { get; private set; }

        public static App App { get; private set; }

        /// <summary>
        /// Serves dataFolder (the sample data when null), points the app at it, creates the app
        /// and sends it Start on the main thread, then waits for loading to settle.
        /// </summary>
        public static App Start(string dataFolder = null)
        {
            HeadlessForms.Init();
            Web?.Dispose();
            Web = new WebServer(dataFolder ?? WebServer.DefaultDataFolder);
            Web.Start();
            Environment.SetEnvironmentVariable("MELLERIX_WEB_BASE", Web.BaseAddress);
            HeadlessForms.MainThread.Send(_ =>
            {
                App = new App();
                App.SendStart();
            }, null);
            Settle();
            return App;
        }

        /// <summary>
        /// Ends the app on the main thread as the host would, then stops the web stand-in.
        /// </summary>
        public static void Stop()
        {
            HeadlessForms.MainThread.Send(_ => App?.Shutdown(), null);
            Web?.Dispose();
            App = null;
            Web = null;
        }

        public static Page TopPage
        {
            get
            {
                var main = Application.Current.MainPage;
                var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
                return page is NavigationPage navigation ? navigation.CurrentPage : page;
            }
        }

        /// <summary>
        /// The texts the top page shows, in order, then those of a shown popup.
        /// </summary>
        public static List<string> Texts()
        {
            var texts = new List<string>();
            Collect(TopPage, texts);
            if (Xamarin.CommunityToolkit.Headless.ShownPopup?.Content is View popup)
                Collect(popup, texts);
            return texts;
        }

        public static string Screen() => $"--- {TopPage?.GetType().Name} ---{Environment.NewLine}{string.Join(Environment.NewLine, Texts())}";

        /// <summary>
        /// Waits on the caller's thread until the screen, read on the main thread, has not changed
        /// for a second with no view model busy and no activity indicator running, at most 30 seconds.
        /// </summary>
        public static void Settle()
        {
            string last = null;
            var stable = 0;
            for (var i = 0; i < 150 && stable < 5; i++)
            {
                Thread.Sleep(200);
                string now;
                bool busy;
                try { (now, busy) = HeadlessForms.OnMainThread(() => (Screen(), Busy())); } catch (InvalidOperationException) { continue; }
                stable = now == last && !busy ? stable + 1 : 0;
                last = now;
            }
        }

        /// <summary>
        /// One step of a run: tap:TEXT, tab:N, back, settings, toggle:TEXT, popup:TEXT,
        /// link:URL, refresh, resume, network:ACCESS, push:received|opened|dismissed:BODY, done on
        /// the main thread; then waits for it to settle.
        /// </summary>
        public static void Run(string step)
        {
            HeadlessForms.MainThread.Send(_ => Do(step), null);
            Settle();
        }

        private static void Do(string step)
        {
            var parts = step.Split(new[] { ':' }, 2);
            var arg = parts.Length > 1 ? parts[1] : null;
            switch (parts[0])
            {
                case "tap": Tap(TopPage, arg); break;
                case "tab": Find<TabView>(TopPage).SelectedIndex = int.Parse(arg); break;
                case "back": Find<Controls.MellerixAppBar>(TopPage).LeftCommand.Execute(null); break;
                case "settings": Find<Controls.MellerixAppBar>(TopPage, bar => bar.RightCommand != null).RightCommand.Execute(null); break;
                case "toggle":
                    var cell = Find<Controls.MellerixSwitchCell>(TopPage, c => c.Text == arg);
                    cell.Value = !cell.Value;
                    break;
                case "popup": Tap(Xamarin.CommunityToolkit.Headless.ShownPopup.Content, arg); break;
                case "link": Find<WebView>(TopPage).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, arg)); break;
                case "refresh": Find<RefreshView>(TopPage).Command.Execute(null); break;
                case "resume": App.SendResume(); break;
                case "network": Connectivity.SetNetworkAccess((NetworkAccess)Enum.Parse(typeof(NetworkAccess), arg, true)); break;
                case "push":
                    var push = arg.Split(new[] { ':' }, 2);
                    var data = new Dictionary<string, object> { { "body", push[1] } };
                    if (push[0] == "received") CrossFirebasePushNotification.Manager.Receive(data);
                    else if (push[0] == "opened") CrossFirebasePushNotification.Manager.Open(data);
                    else CrossFirebasePushNotification.Manager.Dismiss(data);
                    break;
                default: throw new ArgumentException($"Unknown step {step}");
            }
        }

        /// <summary>
        /// Taps the shown element with this text: a button is clicked, anything else runs the tap
        /// recognizer of the nearest element that has one.
        /// </summary>
        public static void Tap(Element root, string text)
        {
            foreach (var element in Shown(root))
            {
                if (element is Button button && button.Text == text)
                {
                    button.SendClicked();
                    return;
                }
                if (element is Label label && TextOf(label) is string shown && shown.Contains(text))
                {
                    var span = label.FormattedText?.Spans.FirstOrDefault(s => s.Text == text && s.GestureRecognizers.Count > 0);
                    var recognizers = span?.GestureRecognizers;
                    Element target = label;
                    while (recognizers == null && target != null)
                    {
                        if (target is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                            recognizers = view.GestureRecognizers;
                        else
                            target = target.Parent;
                    }
                    if (recognizers == null)
                        continue;
                    foreach (var tap in recognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(span != null ? label : (View)target);
                    return;
                }
            }
            throw new ArgumentException($"Nothing shown reads {text}");
        }

        private static bool Busy()
        {
            var page = Application.Current?.MainPage;
            return page != null && All(page).Any(e => e.BindingContext is ViewModels.BaseViewModel vm && vm.IsBusy
                || e is ActivityIndicator indicator && indicator.IsRunning);
        }

        public static IEnumerable<Element> All(Element element)
        {
            yield return element;
            if (element is NavigationPage navigation)
                foreach (var page in navigation.Pages.ToList())
                    foreach (var child in All(page))
                        yield return child;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var descendant in All(child))
                    yield return descendant;
        }

        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            return Shown(root).OfType<T>().First(e => match == null || match(e));
        }

        private static IEnumerable<Element> Shown(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                foreach (var shown in Shown(child))
                    yield return shown;
        }

        private static void Collect(Element root, List<string> texts)
        {
            foreach (var element in Shown(root))
            {
                var text = element is Label label ? TextOf(label)
                    : element is Button button ? $"[{button.Text}]"
                    : element is Switch toggle ? (toggle.IsToggled ? "(on)" : "(off)")
                    : null;
                if (!string.IsNullOrWhiteSpace(text))
                    texts.Add(text);
                if (element is ListView list)
                    texts.AddRange(list.TemplatedItems.OfType<TextCell>().Select(cell => cell.Text));
            }
        }

        private static string TextOf(Label label)
        {
            return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
        }
    }
}
