/*
 * Intercepts navigation in a MellerixWebView: any URL starting with "http" (case-insensitive, so
 * https too) is cancelled in the view and opened by the platform launcher, while other schemes
 * load in place. The handler is subscribed on attach and removed on detach.
 */
using System;
using MELLERIX.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MELLERIX.Behaviors
{
    public class WebViewNavigationBehavior : Behavior<MellerixWebView>
    {
        protected override void OnAttachedTo(MellerixWebView webView)
        {
            webView.Navigating += WebViewOnNavigating;
            base.OnAttachedTo(webView);
        }

        protected override void OnDetachingFrom(MellerixWebView webView)
        {
            webView.Navigating -= WebViewOnNavigating;
            base.OnDetachingFrom(webView);
        }

        async void WebViewOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (!e.Url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            e.Cancel = true;
            await Launcher.OpenAsync(e.Url);
        }
    }
}
