/*
 * Holds the patient shown on the profile screen and opens the editing page for it. The same
 * patient object is handed over as a navigation parameter under the AppConstants.User key.
 */
using System;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using LiveCapture.Views;
using LiveCaptureCommons.Domain;
using LiveCapture.Services;

namespace LiveCapture.ViewModels
{
    public class PatientProfileViewModel : ViewModelBase, INavigatedAware
    {
        public User Patient { get; private set; } = null;

        public DelegateCommand EditCommand { get; }

        public PatientProfileViewModel(INavigationService navigationService) : base(navigationService)
        {
            EditCommand = new DelegateCommand(NavigateToEditPageAsync);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(AppConstants.User))
            {
                Patient = (User)parameters[AppConstants.User];
                RaisePropertyChanged(nameof(Patient));
            }
        }

        private async void NavigateToEditPageAsync()
        {
            // This key matches the one SearchPatientResultViewModel uses to open
            // PatientProfilePage, so patients pass between these screens the same way.
            NavigationParameters parameters = new NavigationParameters
            {
                { AppConstants.User, Patient }
            };
            await NavigationService.NavigateAsync("PatientProfileEditingPage", parameters, animated: true);
        }
    }
}
