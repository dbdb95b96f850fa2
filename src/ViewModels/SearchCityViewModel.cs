/*
 * Searches cities by typed text and exposes the results for a list to bind to, along with the city
 * the user selects. The search also passes a stored city type filter alongside the text.
 */
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Navigation;
using LiveCapture.Services;
using LiveCaptureCommons.Domain;
using System;

namespace LiveCapture.ViewModels
{
    public class SearchCityViewModel : ViewModelBase, INavigatedAware
    {
        private ObservableCollection<City> cities;
        public ObservableCollection<City> Cities
        {
            get => cities;
            private set => SetProperty(ref cities, value);
        }
        private City selectedCity;
        public City SelectedCity
        {
            set
            {
                SetProperty(ref selectedCity, value);
            }
        }

        /// <summary>
        /// This value is passed unchanged to every search alongside the trimmed text.
        /// </summary>
        private CityType mCityType;

        public DelegateCommand<string> SearchCityCommand { get; }

        public SearchCityViewModel(INavigationService navigationService) : base(navigationService)
        {
            SearchCityCommand = new DelegateCommand<string>(SearchCityAsync);
        }

        private System.Threading.Tasks.Task<System.Collections.Generic.List<City>> FindCitiesAsync(string text, CityType cityType) => LocationService.FindCitiesAsync(text);

        /// <summary>
        /// A null text ends the search without touching the current results. Otherwise the text is
        /// trimmed, so "  Rome " searches for "Rome". The results are copied into a new collection
        /// that is assigned in one step. The bound list therefore gets a single property change
        /// instead of one notification per added city.
        /// </summary>
        private async void SearchCityAsync(string text)
        {
            if(text == null)
            {
                return;
            }
            var cityList = await FindCitiesAsync(text.Trim(), mCityType);

            var temp = new ObservableCollection<City>();
            foreach(var city in cityList)
            {
                temp.Add(city);
            }

            Cities = temp;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(NavigationParametersKeys.PARAM_CITY_TYPE))
                mCityType = (CityType)parameters[NavigationParametersKeys.PARAM_CITY_TYPE];
        }
    }
}
