/*
 * A WebView subclass adding no members, giving behaviors a distinct target.
 */
using Xamarin.Forms;

namespace MELLERIX.Controls
{
    public class MellerixWebView : WebView
    { }
}
