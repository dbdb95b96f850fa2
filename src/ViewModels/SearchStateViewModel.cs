/*
 * Loads the full list of countries and exposes a filtered copy of it for a search box.
 * SearchStateCommand runs each query against the loaded list.
 */
using LiveCaptureCommons.Domain;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LiveCapture.ViewModels
{
    public class SearchStateViewModel : ViewModelBase, IPageLifecycleAware
    {
        private ObservableCollection<State> states;
        public ObservableCollection<State> States { get => states; private set => SetProperty(ref states, value); }

        private ObservableCollection<State> filteredStates;
        public ObservableCollection<State> FilteredStates { get => filteredStates; private set => SetProperty(ref filteredStates, value); }
        

        private State selectedState;
        public State SelectedState { set => SetProperty(ref selectedState, value); }

        public DelegateCommand<string> SearchStateCommand { get; }

        public SearchStateViewModel(INavigationService navigationService) : base(navigationService)
        {
            SearchStateCommand = new DelegateCommand<string>(SearchState);
            Init();
        }

        async void Init()
        {
            // One call fills States, and SearchState filters the same backing list.
            List<State> states = await LocationService.GetAllStatesAsync();
            States = new ObservableCollection<State>(states);
        }

        /// <summary>
        /// A blank or whitespace query restores the full list instance. Any other query builds a
        /// new collection from a lower-cased substring match on Name, so "ita" keeps "Italy".
        /// </summary>
        void SearchState(string query)
        {
            if (string.IsNullOrWhiteSpace(query))
                FilteredStates = states;
            else
                FilteredStates = new ObservableCollection<State>(states.Where(state => state.Name.ToLower().Contains(query.ToLower())));
        }
        
        public void OnAppearing()
        {
        }
        
        public void OnDisappearing()
        {
        }
    }
}
