/*
 * Internal build settings: per-platform secrets, feed and blog URLs, AFD section names, a
 * wind-chill threshold of 60 °F and post-retention options.
 */
namespace MELLERIX.Helpers
{
    internal static class Secrets
    {
        internal const string AppCenterAndroidSecret = "<APPCENTER_ANDROID_SECRET>";
        /// <summary>
        /// Section names are separated by commas.
        /// </summary>
        internal const string AfdSections = "SHORT TERM,LONG TERM,AVIATION,MARINE";
        /// <summary>
        /// Entries are separated by '|', each as name:code:latitude,longitude, for example Houston
        /// with code KIAH.
        /// </summary>
        internal const string AvailableLocations = "Houston:KIAH:29.787992,-95.393597|Hobby:KHOU:29.5858,-95.4919|Conroe:KCXO:30.319989,-95.4701089|Galveston:KGLS:29.2953,-94.8079|Katy:KSGR:29.7877,-95.8233";
        internal const string AppCenterIosSecret = "<APPCENTER_IOS_SECRET>";
        internal const string FeedUrl = "https://bayouforecast.example/feed/";
        internal const int ShowWindChillWhenBelowF = 60;
        internal const string MellerixBlogUrl = "https://bayouforecast.example/";
        internal const string KeepPostsForDays = "“{7,14}”";
    }
}
