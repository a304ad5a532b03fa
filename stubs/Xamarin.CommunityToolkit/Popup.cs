// Stand-in for Xamarin.CommunityToolkit (not served here): popups hold their content in an element tree and end when dismissed.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public class Popup : VisualElement
    {
        View content;
        TaskCompletionSource<object> dismissed;

        public View Content
        {
            get => content;
            set
            {
                if (content != null)
                    content.Parent = null;
                content = value;
                if (content != null)
                    content.Parent = this;
            }
        }

        /// <summary>
        /// Size, Anchor and the layout options are only stored here and size or place nothing; the
        /// toolkit uses them to lay out the shown popup.
        /// </summary>
        public Size Size { get; set; }

        public View Anchor { get; set; }

        public LayoutOptions HorizontalOptions { get; set; }

        public LayoutOptions VerticalOptions { get; set; }

        internal Task<object> Show(Page page)
        {
            dismissed = new TaskCompletionSource<object>();
            Parent = page;
            Headless.ShownPopup = this;
            return dismissed.Task;
        }

        public void Dismiss(object result)
        {
            if (Headless.ShownPopup == this)
                Headless.ShownPopup = null;
            Parent = null;
            dismissed?.TrySetResult(result);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (content != null)
                SetInheritedBindingContext(content, BindingContext);
        }
    }

    public class Popup<T> : Popup
    {
        public void Dismiss(T result) => base.Dismiss(result);
    }
}
