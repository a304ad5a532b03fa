using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MELLERIX.Example;
using Microsoft.AppCenter;
using Plugin.FirebasePushNotification;
using Prism.Ioc;
using WebStandIn;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELLERIX.Tests
{
    /// <summary>
    /// Each test is a fresh install: its own data folder and stand-ins reset; the app is ended after.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string DataDir = Directory.CreateTempSubdirectory("mellerix-test").FullName;

        protected AppTest()
        {
            Environment.SetEnvironmentVariable("MELLERIX_DATA_DIR", DataDir);
            Environment.SetEnvironmentVariable("MELLERIX_APP_VERSION", null);
            Connectivity.Reset();
            CrossFirebasePushNotification.Reset();
            AppCenter.Reset();
            Launcher.Reset();
            Share.Reset();
            Xamarin.CommunityToolkit.Headless.Reset();
        }

        public void Dispose() => Host.Stop();

        protected static T Resolve<T>() => Host.App.Container.Resolve<T>();

        /// <summary>
        /// A later launch: onboarding already seen.
        /// </summary>
        protected static void Launched()
        {
            Preferences.Set("is_first_launch", false);
            Preferences.Set("last_app_version", "1.0.0");
        }

        /// <summary>
        /// A copy of the sample web data that a test may change.
        /// </summary>
        protected static string CopySample()
        {
            var target = Directory.CreateTempSubdirectory("mellerix-web").FullName;
            foreach (var file in Directory.GetFiles(WebServer.DefaultDataFolder, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(target, Path.GetRelativePath(WebServer.DefaultDataFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return target;
        }

        /// <summary>
        /// The device's language, on every thread that has not set its own, until disposed.
        /// </summary>
        protected static IDisposable Culture(string name)
        {
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(name);
            return new CultureReset();
        }

        private sealed class CultureReset : IDisposable
        {
            public void Dispose() => CultureInfo.DefaultThreadCurrentCulture = null;
        }

        protected static IEnumerable<Element> All(Element element) => Host.All(element);

        protected static bool Shows(string text) => Host.Texts().Any(t => t.Contains(text));
    }
}
