/*
 * Sets up the Prism application. RegisterTypes fills the Unity container with shared services and
 * maps navigation names to pages and their view models, and then OnInitialized opens the first
 * page. Navigation by name only reaches names registered here, so a page opened under an alias
 * needs that alias listed. Some objects are placed in both the Prism container and Xamarin's
 * DependencyService, so code using either one gets the same object.
 */
using LiveCapture.Services;
using LiveCapture.ViewModels;
using LiveCapture.ViewModels.Popups;
using LiveCapture.Views;
using LiveCaptureCommons;
using LiveCaptureCommons.API.Services;
using LiveCaptureCommons.Interfaces;
using LiveCaptureCommons.Services;
using Prism.Plugin.Popups;
using Prism.Ioc;
using Prism.Unity;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;

namespace LiveCapture
{
    /// <summary>
    /// The phone app: registers the services and, under the names the view models navigate to,
    /// each page with its view model, then starts at the welcome (login) page.
    /// </summary>
    public class App : PrismApplication
    {
        /// <summary>
        /// Gives static access to the Prism container for code that has no injection; it assumes
        /// the running Application is this App.
        /// </summary>
        public static IContainerProvider UnityContainer => ((App)Current).Container;

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // One UserSettings object serves both containers, so a change made through one is seen
            // through the other.
            var settings = new UserSettings();
            containerRegistry.RegisterInstance(settings);
            containerRegistry.RegisterInstance(new ConnectionService());
            containerRegistry.RegisterInstance(new DialogService());
            // The container builds LoginService once, on its first resolve, and reuses it after
            // that.
            containerRegistry.RegisterSingleton<LoginService, LoginService>();
            DependencyService.RegisterSingleton<IUserSettingsService>(settings);
            DependencyService.Register<PatientService>();
            containerRegistry.RegisterSingleton<ISettingsService, SettingsService>();
            // The device service is taken from DependencyService at this point, so the platform
            // must register it before RegisterTypes runs; the container then keeps that one
            // instance.
            containerRegistry.RegisterInstance(DependencyService.Get<IDeviceControlService>());
            containerRegistry.RegisterPopupNavigationService();

            // With no name given, Prism registers a page under its type name; the next line adds
            // "LoginPage" as a second name for the same page and view model.
            containerRegistry.RegisterForNavigation<WelcomePage, LoginViewModel>();
            containerRegistry.RegisterForNavigation<WelcomePage, LoginViewModel>("LoginPage");
            containerRegistry.RegisterForNavigation<MainPage, MainViewModel>();
            containerRegistry.RegisterForNavigation<MainMasterPage, MainMasterPageViewModel>();
            containerRegistry.RegisterForNavigation<MainMasterPage, MainMasterPageViewModel>("HamburguerMenuPage");
            // AddPatientPage and SearchPatientsPage are both bound to SearchPatientsViewModel.
            containerRegistry.RegisterForNavigation<AddPatientPage, SearchPatientsViewModel>();
            containerRegistry.RegisterForNavigation<FollowMeasurementPage>();
            containerRegistry.RegisterForNavigation<MeasurementCategoriesPage, MeasurementCategoriesViewModel>();
            containerRegistry.RegisterForNavigation<MeasurementCategoryPage, MeasurementCategoryViewModel>();
            containerRegistry.RegisterForNavigation<ManualMeasurementCategoryPage, ManualMeasurementCategoryViewModel>();
            containerRegistry.RegisterForNavigation<MeasurementProgressPage>();
            containerRegistry.RegisterForNavigation<ReportInformationPage>();
            containerRegistry.RegisterForNavigation<NotificationsPage>();
            containerRegistry.RegisterForNavigation<QrCodePage>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<HomePage>();
            containerRegistry.RegisterForNavigation<SearchPatientResultPage, SearchPatientResultViewModel>();
            containerRegistry.RegisterForNavigation<UserGroupsPage, UserGroupsViewModel>();
            containerRegistry.RegisterForNavigation<ChooseWorkingGroupPopupPage, ChooseWorkingGroupPopupViewModel>();
            containerRegistry.RegisterForNavigation<EcgSettingsPopupPage, EcgSettingsPopupViewModel>();
            containerRegistry.RegisterForNavigation<SelectBluetoothDevicePopupPage, SelectBluetoothDevicePopupViewModel>();
            // This navigation page type can be reached only under the name
            // "PatientDataNavigationPage".
            containerRegistry.RegisterForNavigation<MasterDetailNavigationPage>("PatientDataNavigationPage");
            containerRegistry.RegisterForNavigation<SearchPatientsPage, SearchPatientsViewModel>();
            containerRegistry.RegisterForNavigation<PatientProfilePage, PatientProfileViewModel>();
            containerRegistry.RegisterForNavigation<PatientProfilePage, PatientProfileViewModel>("PatientDataPage");
            containerRegistry.RegisterForNavigation<SignUpPatientPage, SignUpPatientViewModel>();
            // SignUpPatientPage answers to three names, its own, "PatientProfileEditingPage" and
            // "SignUpPatientFirstPage", all with SignUpPatientViewModel.
            containerRegistry.RegisterForNavigation<SignUpPatientPage, SignUpPatientViewModel>("PatientProfileEditingPage");
            containerRegistry.RegisterForNavigation<SignUpPatientPage, SignUpPatientViewModel>("SignUpPatientFirstPage");
            containerRegistry.RegisterForNavigation<SearchStatePage, SearchStateViewModel>();
            containerRegistry.RegisterForNavigation<SearchCityPage, SearchCityViewModel>();
            containerRegistry.RegisterForNavigation<InfoPage, InfoViewModel>();
            containerRegistry.RegisterForNavigation<PreferencesPage, PreferencesViewModel>();
            containerRegistry.RegisterForNavigation<InstructionsPage, EcgInstructionsPageViewModel>();
            containerRegistry.RegisterForNavigation<SpirometryMeasurementPage, SpirometryMeasurementPageViewModel>();
            containerRegistry.RegisterForNavigation<LogoutPage, LogoutViewModel>();
            containerRegistry.RegisterForNavigation<ChangeUserPasswordPage, ChangeUserPasswordPageViewModel>();
            containerRegistry.RegisterForNavigation<ChangeUserPasswordPage, ChangeUserPasswordPageViewModel>("CreateChangePasswordWizardWizardPage");
            // Framework pages such as TabbedPage and the ZXing scanner page are registered so they
            // can be pushed by type name; BarcodeScanner opens the scanner this way.
            containerRegistry.RegisterForNavigation<TabbedPage>();
            containerRegistry.RegisterForNavigation<ZXingScannerPage>();
        }

        protected override async void OnInitialized()
        {
            // The app starts on WelcomePage, the page bound to LoginViewModel.
            await NavigationService.NavigateAsync(nameof(WelcomePage));
        }
    }
}
