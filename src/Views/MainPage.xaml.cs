/*
 * Code-behind for the main region view. Its only job is handling a tap on the city label: it reads
 * the location provider's list, shows a popup, and passes the chosen location to the view model's
 * SelectCityCommand. The container supplies the provider through the constructor.
 */
using System;
using System.Linq;
using MELLERIX.Services;
using MELLERIX.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MELLERIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentView
    {
        private readonly ILocationProvider _locationProvider;

        public MainPage(ILocationProvider locationProvider)
        {
            _locationProvider = locationProvider;
            InitializeComponent();
        }

        /// <summary>
        /// Offers the available cities under the city name; the chosen one becomes current.
        /// </summary>
        private async void City_Tapped(object sender, EventArgs e)
        {
            var locations = _locationProvider.AvailableLocations;
            if (locations == null || !(BindingContext is MainPageViewModel vm))
                return;

            // Select keeps order, so an index into cities is also the index of that city's
            // location.
            var cities = locations.Select(l => l.City).ToArray();
            // The popup is 200 wide and 48 tall per city (five cities give 240), anchored at
            // CityLabel; only a non-negative result counts as a pick.
            var selected = await Application.Current.MainPage.ShowCompatiblePopup(cities, 200, cities.Length * 48, LayoutOptions.Start, LayoutOptions.Start, CityLabel);
            if (selected >= 0)
                vm.SelectCityCommand.Execute(locations[selected]);
        }
    }
}
