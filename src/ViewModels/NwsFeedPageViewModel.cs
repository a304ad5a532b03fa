/*
 * Shows the latest area forecast discussion for the current location's Cwa, cut into its SHORT
 * TERM, LONG TERM, AVIATION and MARINE sections, with its timestamp. Navigation and refresh both
 * run LoadAFD, which fetches the product and replaces Sections and Timestamp. Alerts come only
 * from AlertsReceivedEvent, not from the page load.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Regions;
using Prism.Regions.Navigation;
using MELLERIX.Models;
using MELLERIX.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MELLERIX.ViewModels
{
    public class NwsFeedPageViewModel : BaseViewModel
    {
        private readonly IWeatherService _weatherService;
        private readonly ICacheService _cacheService;
        private readonly ILocationProvider _locationProvider;
        private readonly IEventAggregator _eventAggregator;
        private AfdProduct _afdProduct;
        private string _timestamp;
        private ObservableCollection<Alert> _alerts;
        /// <summary>
        /// Each tuple is one section as returned by GetSections.
        /// </summary>
        private ObservableCollection<Tuple<string, string, string>> _sections;

        public NwsFeedPageViewModel(IWeatherService weatherService, ICacheService cacheService, 
            ILocationProvider locationProvider, IEventAggregator eventAggregator,
            ILoggerService loggerService) : base(loggerService)
        {
            Title = Localization.en_us.Afd;
            _weatherService = weatherService;
            _cacheService = cacheService;
            Sections = new ObservableCollection<Tuple<string, string, string>>();
            RefreshCommand = new DelegateCommand(OnRefreshed);

            _locationProvider = locationProvider;
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<AlertsReceivedEvent>().Subscribe(OnAlertsReceived);
        }

        private void OnAlertsReceived(Alert[] alerts) 
        {
            // An empty array clears the existing collection in place, or does nothing if none
            // exists yet. A non-empty one replaces the collection.
            if (alerts.Length < 1)
            {
                Alerts?.Clear();
                return;
            }

            Alerts = new ObservableCollection<Alert>(alerts);
        }

        public ObservableCollection<Tuple<string, string, string>> Sections
        {
            get => _sections;
            set => SetProperty(ref _sections, value);
        }

        public string Timestamp 
        { 
            get => _timestamp;
            set => SetProperty(ref _timestamp, value); 
        }

        public ObservableCollection<Alert> Alerts
        {
            get => _alerts;
            set => SetProperty(ref _alerts, value);
        }

        public AfdProduct AFD
        {
            get => _afdProduct;
            private set => SetProperty(ref _afdProduct, value);
        }

        public DelegateCommand RefreshCommand { get; }

        public override async void OnNavigatedTo(INavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // The cached "afd_location_{Cwa}" product is written to the field, so no change notice
            // is raised for AFD. It is null when the cache service or its Device is null. LoadPage
            // overwrites it straight after.
            _afdProduct = _cacheService?.Device?.GetObject<AfdProduct>($"afd_location_{_locationProvider.CurrentLocation.Cwa}");
            await RunTask(LoadPage());
        }

        private async void OnRefreshed()
        {
            await RunTask(LoadPage());
        }

        private async Task LoadPage()
        {
            await LoadAFD();
        }

        private async Task LoadAFD()
        {
            // Assigned to the field, so AFD raises no change notice; only Sections and Timestamp
            // notify bindings. A null result makes GetSections throw.
            _afdProduct = await _weatherService.GetLatestAFD(_locationProvider.CurrentLocation.Cwa);
            Sections = new ObservableCollection<Tuple<string, string, string>>(
                _afdProduct.GetSections("SHORT TERM,LONG TERM,AVIATION,MARINE"));
            Timestamp = _afdProduct.Timestamp;
        }
    }
}
