/*
 * Navigation routes built by concatenating onto LaunchHomepage, with {0} forms taking a post id or
 * body; LaunchNewsPageWithPostTitle alone starts with "/", making it an absolute route.
 */
namespace MELLERIX.Constants
{
    public static class Routes
    {
        public const string LaunchHomepage = "NavigationPage/RootPage";
        public const string LaunchOnboarding = LaunchHomepage + "/OnboardingPage";
        public const string LaunchNewsPageWithPostId = LaunchHomepage + "?post_id={0}";
        public const string LaunchNewsPageWithPostTitle = "/" + LaunchHomepage + "?body={0}";
        public const string NewsDetailsPageWithPost = "NewsDetailPage?news_items_key={0}";
        public const string NewsDetailsPageWithPostBody = "NewsDetailPage?body={0}";
    }
}
