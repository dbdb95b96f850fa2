/*
 * Holds the patient shown on the profile screen and opens the editing page for it. The same
 * patient object is handed over as a navigation parameter under the AppConstants.User key.
 */
using System;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using LiveCapture.Properties;
using LiveCapture.Services;
using LiveCapture.Views;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Domain.ApiResponse;
using LiveCaptureCommons.Interfaces;

namespace LiveCapture.ViewModels
{
    public class PatientProfileViewModel : ViewModelBase
    {
        public User Patient { get; } = null;

        public DelegateCommand EditCommand { get; }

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
