/*
 * Signs a user in and routes them to their start page. The view binds the write-only properties,
 * and reads IsPassword back to hide or show the password.
 * LoginAsync then checks the input and connectivity, calls the login service, and on success
 * resets the stored current measurement. CheckWorkingGroup decides the first page from the locally
 * stored working group, so a user who already has an active group skips group selection.
 */
using LiveCapture.Utility;
using LiveCapture.Views;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using System;
using Xamarin.Essentials;

namespace LiveCapture.ViewModels {
    public class LoginViewModel : ViewModelBase {

        private string username;
        private string password;
        private bool keepMeLoggedIn;
        private bool isPassword;

        public string Username { set => SetProperty(ref username, value); }
        public string Password { set => SetProperty(ref password, value); }
        public bool KeepMeLoggedIn { set => SetProperty(ref keepMeLoggedIn, value); }
        public bool IsPassword { get => isPassword; set => SetProperty(ref isPassword, value); }

        /// <summary>
        /// Joins the version and build strings with a dot, so version "1.2" and build "34" display
        /// as "Versiyon 1.2.34".
        /// </summary>
        public string Version { get => $"Versiyon {AppInfo.VersionString}.{AppInfo.BuildString}"; }

        public DelegateCommand ChangePasswordVisibility { get; private set; }
        public DelegateCommand<string> OpenWebSiteCommand { get; private set; }
        public DelegateCommand LoginAsyncCommand { get; private set; }

        private readonly Lazy<LoginService> loginService;

        public LoginViewModel(INavigationService navigationService, Lazy<LoginService> loginService) : base(navigationService) {
            this.loginService = loginService;
            IsPassword = true;
            ChangePasswordVisibility = new DelegateCommand(() => IsPassword = !isPassword);
            OpenWebSiteCommand = new DelegateCommand<string>(webSite => Xamarin.Forms.Device.OpenUri(new Uri(webSite)));
            LoginAsyncCommand = new DelegateCommand(LoginAsync);
        }

        /// <summary>
        /// Each check shows an alert and returns, so the login service is only reached with
        /// non-null username and password of at least 6 characters each and a reachable network.
        /// The null check comes first so the Length checks cannot throw.
        /// </summary>
        async void LoginAsync() {
            if (username is null || password is null) {
                await App.Current.MainPage.DisplayAlert("Hata", "Kullanıcı adı veya şifre boş bırakılamaz.", Constants.AlertOK);
                return;
            }

            if (username.Length < 6) {
                await App.Current.MainPage.DisplayAlert("Hata", "Kullanıcı adı çok kısa.", Constants.AlertOK);
                return;
            }

            if (password.Length < 6) {
                await App.Current.MainPage.DisplayAlert("Hata", "Şifre çok kısa.", Constants.AlertOK);
                return;
            }

            if (await NetworkService.CheckForInternetConnectionAsync() == false) {
                await App.Current.MainPage.DisplayAlert("Bağlanamadı", "Servise bağlanılamıyor.", Constants.AlertOK);
                return;
            }

            // The keepMeLoggedIn flag is passed through to the service as the user set it.
            var isSuccess = await loginService.Value.CheckLoginAsync(username, password, keepMeLoggedIn);
            if (isSuccess) {
                // Must be stored before CheckWorkingGroup runs, because that query filters on
                // CurrentUsername.
                settings.CurrentUsername = username;

                // Update current measurement to set device as first device
                settings.CurrentMeasurement.Id = 0;
                settings.CurrentMeasurement.Device = settings.CurrentDevice;
                settings.CurrentMeasurement.PatientEntityId = 0;
                settings.CurrentMeasurement.PatientTemporaryId = null;
                settings.CurrentMeasurement.Patient = null;

                // Not awaited, so LoginAsync finishes while the working-group lookup and
                // navigation continue on their own.
                CheckWorkingGroup();

            } else {
                await App.Current.MainPage.DisplayAlert("Hata", "İşlem başarısız. Kullanıcı adı ve şifrenizi kontrol edin.", Constants.AlertOK);
            }
        }
        /// <summary>
        /// A group only counts when all three conditions hold: it matches the saved working-group
        /// id, it belongs to the current user, and it is active. If any of these fails, the user is
        /// sent to UserGroupsPage to choose one.
        /// </summary>
        private async void CheckWorkingGroup() {
            var workingGroup = await connectionService.UserGroupService.GetLocalFirstAsync(x => x.Id == settings.CurrentWorkingUserGroupId &&
                                                                                   x.UserId == settings.CurrentUsername &&
                                                                                   x.IsActive == true);
            if (workingGroup != null) {
                _ = NavigationService.NavigateAsync(nameof(MainMasterPage));
            } else {
                var arg = await NavigationService.NavigateAsync(nameof(UserGroupsPage));
                // Handle is only called when the navigation result carries an exception.
                arg.Exception?.Handle();
            }
        }

        /// <summary>
        /// Clears the signed-in flag before showing WelcomePage.
        /// </summary>
        private void NavigateToLogin() {
            settings.IsSignedIn = false;
            _ = NavigationService.NavigateAsync(nameof(WelcomePage));
        }
    }
}
