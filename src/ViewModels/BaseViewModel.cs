using System;
using System.Threading.Tasks;
using MELLERIX.Services;
using Prism.AppModel;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Regions.Navigation;

namespace MELLERIX.ViewModels
{
    /// <summary>
    /// Base of every view model: title, busy flag and logger, and the navigation and lifecycle
    /// calls that pages, regions and the app hand on.
    /// </summary>
    public class BaseViewModel : BindableBase, IInitialize, INavigationAware, IRegionAware, IApplicationLifecycleAware
    {
        private string _title;
        private bool _isBusy;

        public BaseViewModel(ILoggerService loggerService)
        {
            LoggerService = loggerService;
        }

        public ILoggerService LoggerService { get; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public virtual void Initialize(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationContext navigationContext)
        {
        }

        public virtual void OnResume()
        {
        }

        /// <summary>
        /// IsBusy stays true while the task runs; a failure is logged instead of thrown.
        /// </summary>
        protected async Task RunTask(Task task)
        {
            IsBusy = true;
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                LoggerService.Error(ex.Message, ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
