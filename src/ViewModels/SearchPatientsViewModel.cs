/*
 * Looks up a patient by tax code, typed or filled in from a barcode scan, and opens the patient
 * data page when the lookup returns someone. The name properties are write-only, TaxCode is read
 * back by its field, and ClearInputs resets all three together after a successful search, after a
 * not-found result and after opening the sign-up page. Server and request failures become
 * translated alerts.
 * Session-type errors also wipe the stored tokens and restart the app at the welcome page.
 */
using System;
using LiveCaptureCommons.Domain;
using Prism.Navigation;
using Prism.Commands;
using LiveCaptureCommons.Errors;
using System.Diagnostics;
using ZXing;
using LiveCaptureCommons;
using LiveCaptureCommons.API.Services;
using System.Net.Http;
using LiveCaptureCommons.API.Errors.HttpErrors;
using LiveCaptureCommons.API.Errors.ServiceErrors;
using Xamarin.Forms;

namespace LiveCapture.ViewModels
{
    public class SearchPatientsViewModel : ViewModelBase
    {
        private string firstName;
        public string FirstName { set => SetProperty(ref firstName, value); }

        private string lastName;
        public string LastName { set => SetProperty(ref lastName, value); }

        private string taxCode;
        public string TaxCode { get => taxCode; set => SetProperty(ref taxCode, value); }

        public DelegateCommand SearchCommand { get; }

        public SearchPatientsViewModel(INavigationService navigationService) : base(navigationService)
        {
            SearchCommand = new DelegateCommand(SearchPatientAsync);
            ScanTaxCodeCommand = new DelegateCommand(ScanTaxCodeBarCodeAsync);
            AddPatientCommand = new DelegateCommand(NavigateToSignUpPatientPage);
        }
        /// <summary>
        /// Because this is async void, exceptions cannot reach the caller, so every failure has to
        /// be handled by the catch blocks here. Only taxCode is sent; the first and last name are
        /// not used by the search. A null result leaves the screen as it is and shows no message.
        /// </summary>
        async void SearchPatientAsync()
        {
            PatientService patientService = DependencyService.Get<PatientService>();

            try
            {
                Progress = true;
                User patient = await patientService.GetPatientAsync(taxCode);
                if (patient != null)
                {
                    ClearInputs();
                    NavigationParameters parameters = new NavigationParameters()
                    {
                        { NavigationParametersKeys.USER, patient }
                    };
                    // The found patient is passed to the data page under the USER key.
                    await this.navigationService.NavigateAsync("MainPage/PatientDataNavigationPage/PatientDataPage", parameters);
                }
            }
            catch (ServerInaccessibleError e)
            {
                Debug.WriteLine(e.StackTrace);
                await this.dialogService.AlertAsync(Translator.Instance.Translate("activity_searchpatient_server_inaccessible"), Translator.Instance.Translate("error_request"), "Ok");
            }
            catch (LcError e)
            {
                Debug.WriteLine(e.StackTrace);
                // A not-found result clears the inputs before the alert, so the next attempt
                // starts from empty fields.
                if (e is UserNotFoundError)
                {
                    ClearInputs();
                    // Choosing to add the patient opens the sign-up page.
                    if (await this.dialogService.AlertAsync(Translator.Instance.Translate("activity_searchpattient_notfound"), Translator.Instance.Translate("error_request"), Translator.Instance.Translate("user_add"), Translator.Instance.Translate("cancel")))
                        NavigateToSignUpPatientPage();
                }
                else if (e is StructureAreaIDNotFoundError || e is UserAreaIDNotFoundError || e is HttpServiceError || e is HttpServiceTimeoutError)
                {
                    // These errors are treated as an invalid session. The stored tokens are
                    // cleared, and the absolute path "/WelcomePage" resets the navigation stack.
                    await this.dialogService.AlertAsync(Translator.Instance.Translate("generic_error"), Translator.Instance.Translate("error_request"), "Ok");
                    DependencyService.Get<IUserSettingsService>().ClearUserTokens();
                    await navigationService.NavigateAsync("/WelcomePage");
                }
                else
                    await dialogService.AlertAsync(e.Message, Translator.Instance.Translate("error_request"), "Ok");
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.ToString());
                await this.dialogService.AlertAsync(Translator.Instance.Translate("activity_searchpatient_not_run"), Translator.Instance.Translate("error"), "Ok");
            }
            finally
            {
                // This runs on every path, including after navigation, so the busy indicator is
                // always turned off.
                Progress = false;
            }
        }

        public DelegateCommand ScanTaxCodeCommand { get; }
        async void ScanTaxCodeBarCodeAsync()
        {
            Result taxCodeScanned = await navigationService.NavigateToBarcodeScanner();
            // The scan goes through the TaxCode setter, so the bound field shows the scanned text
            // and the next search uses it.
            TaxCode = taxCodeScanned.Text;
        }
        
        public DelegateCommand AddPatientCommand { get; }
        async void NavigateToSignUpPatientPage()
        {
            await this.navigationService.NavigateAsync("MainPage/PatientDataNavigationPage/SignUpPatientPage");
            // The inputs are cleared only after the navigation has been awaited.
            ClearInputs();
        }
        
        private void ClearInputs()
        {
            FirstName = null;
            LastName = null;
            TaxCode = null;
        }
    }
}
