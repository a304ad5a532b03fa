/*
 * Bundles the navigation, cache, dialog, device and logger services so one dependency can supply
 * all five.
 */
using Prism.Navigation;
using Prism.Services;

namespace MELLERIX.Services
{
    public interface IBaseService
    {
        INavigationService NavigationService { get; }
        ICacheService CacheService { get; }
        IPageDialogService PageDialogService { get; }
        IDeviceService DeviceService { get; }
        ILoggerService LoggerService { get; }
    }
}
