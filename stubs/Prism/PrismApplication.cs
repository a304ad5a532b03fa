// Stand-in for Prism.DryIoc.Forms (not served here): the application base that builds the container,
// registers Prism's services and the app's types, then starts the app - all from the constructor.
using Prism.AppModel;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Regions;
using Xamarin.Forms;

namespace Prism.AppModel
{
    public interface IApplicationLifecycleAware
    {
        void OnResume();
    }
}

namespace Prism.DryIoc
{
    public abstract class PrismApplication : Application
    {
        // The app being run; replaced by each new PrismApplication (one app at a time).
        internal static PrismApplication Instance { get; private set; }

        internal readonly Container ContainerImpl;
        internal readonly RegionManager RegionManager;

        public IContainerProvider Container => ContainerImpl;

        // Navigation of the app itself: it always navigates absolutely, setting MainPage.
        public INavigationService NavigationService { get; }

        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            Instance = this;
            ContainerImpl = new Container(this);
            RegionManager = new RegionManager(ContainerImpl);
            NavigationService = new PageNavigationService(this, null);

            ContainerImpl.RegisterInstance<IEventAggregator>(new EventAggregator());
            ContainerImpl.RegisterInstance<IRegionManager>(RegionManager);

            initializer?.RegisterTypes(ContainerImpl);
            RegisterTypes(ContainerImpl);
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        // Called by the host when it ends the app. CleanUp is Application's (protected internal virtual):
        // it lets go of MainPage; apps override it to detach their own handlers.
        public void Shutdown() => CleanUp();

        protected override void OnResume()
        {
            base.OnResume();

            var page = MainPage is NavigationPage navigationPage ? navigationPage.CurrentPage : MainPage;
            (page as IApplicationLifecycleAware)?.OnResume();
            (page?.BindingContext as IApplicationLifecycleAware)?.OnResume();
        }
    }
}
