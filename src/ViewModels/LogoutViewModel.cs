/*
 * Handles sign-out and feedback. Signing out asks for confirmation, clears the stored session
 * through settings.Logout, and then navigates with an absolute URI so the navigation stack is
 * replaced by LoginPage. The feedback action forwards to LeaveFeedbackAsync.
 */
using LiveCapture.Utility;
using LiveCapture.Views;
using Prism.AppModel;
using Prism.Commands;
using Plugin.LatestVersion;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using System;

namespace LiveCapture.ViewModels {
    public class LogoutViewModel : ViewModelBase {

        public DelegateCommand ShowLoginPageCommand { get; private set; }
        public DelegateCommand LeaveFeedbackCommand { get; private set; }

        public LogoutViewModel(INavigationService navigationService) : base(navigationService) {
            ShowLoginPageCommand = new DelegateCommand(NavigateToLoginAsync);
            LeaveFeedbackCommand = new DelegateCommand(OpenAppStoreRate);
        }

        async void NavigateToLoginAsync() {
            // Nothing happens unless the user answers "Evet".
            bool sure = await App.Current.MainPage.DisplayAlert("Çıkış", "Çıkmak istediğinize emin misiniz?", "Evet", "Hayır");
            if (sure == true) {
                // Clear login 
                settings.IsSignedIn = false;
                settings.Logout();

                await NavigationService.NavigateAsync("/LoginPage");
            }
        }

        void OpenAppStoreRate() {
            LeaveFeedbackAsync();
        }

        System.Threading.Tasks.Task LeaveFeedbackAsync() => CrossLatestVersion.Current.OpenAppInStore();
    }
}
