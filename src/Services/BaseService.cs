/*
 * Bundles five shared services (navigation, page dialogs, device, cache and logging) into one
 * object, so a consumer can take a single dependency instead of five. The constructor stores each
 * reference as given, and the get-only properties expose them read-only.
 */
using Prism.Navigation;
using Prism.Services;

namespace MELLERIX.Services
{
    public class BaseService : IBaseService
    {
        private INavigationService _navigationService;
        public INavigationService NavigationService => _navigationService;

        private ICacheService _cacheService;
        public ICacheService CacheService => _cacheService;

        private IPageDialogService _pageDialogService;
        public IPageDialogService PageDialogService => _pageDialogService;

        private IDeviceService _deviceService;
        public IDeviceService DeviceService => _deviceService;

        private ILoggerService _loggerService;
        public ILoggerService LoggerService => _loggerService;

        /// <summary>
        /// No argument is checked, so a null service passed here only fails later, when its
        /// property is used.
        /// </summary>
        public BaseService(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDeviceService deviceService,
            ICacheService cacheService,
            ILoggerService loggerService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            _deviceService = deviceService;
            _cacheService = cacheService;
            _loggerService = loggerService;
        }
    }
}
