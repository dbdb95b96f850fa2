/*
 * Registers a new patient or edits an existing one; the mode depends on whether a PATIENT
 * parameter arrived on navigation. Commands open the city, state and barcode pages. SignUpAsync
 * checks the tax code locally, sends the patient and reads it back by tax code. It then stores the
 * returned username and identifiers in the user settings before navigating. In edit mode the
 * result goes back to the patient data page; otherwise the app restarts at the main page as a
 * first run. The birth date is also kept as dd/MM/yyyy text.
 */
using System;
using System.Diagnostics;
using Xamarin.Forms;

using LiveCapture.TaxCodeUtils;
using LiveCaptureCommons.API.Errors.HttpErrors;
using LiveCaptureCommons.API.Errors.ServiceErrors;
using LiveCaptureCommons.API.Services;
using LiveCaptureCommons.BL_Errors.API;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Errors;
using Prism.Commands;
using Prism.Navigation;
using ZXing;

namespace LiveCapture.ViewModels
{
    public class SignUpPatientViewModel : ViewModelBase, INavigatedAware
    {
        private User patient;
        public User Patient { get => patient; set => SetProperty(ref patient, value); }

        public string[] Sexes { get; }

        public DateTime selectedBirthDate;
        public DateTime SelectedBirthDate { set => SetProperty(ref selectedBirthDate, value); }

        private string selectedBirthDateText;
        public string SelectedBirthDateText { get => selectedBirthDateText; set => SetProperty(ref selectedBirthDateText, value); }

        private bool isBirthPlaceVisible;
        public bool IsBirthPlaceVisible { set => SetProperty(ref isBirthPlaceVisible, value); }

        private string selectedSex;
        public string SelectedSex { set => SetProperty(ref selectedSex, value); }

        /// <summary>
        /// True when the page opened with an existing patient; it decides where SignUpAsync
        /// navigates.
        /// </summary>
        bool mIsEdit;
        
        public Command<CityType> SearchCityCommand { get; }

        public SignUpPatientViewModel(INavigationService navigationService) : base(navigationService)
        {
            Sexes = Enum.GetNames(typeof(Sex));
            SearchCityCommand = new Command<CityType>(SearchCity);
            SearchStateCommand = new DelegateCommand(SearchState);
            ScanTaxCodeCommand = new DelegateCommand(ScanTaxCodeAsync);
            SignUpCommand = new DelegateCommand(SignUpAsync);
        }
        /// <summary>
        /// Passes the requested CityType to the city search page under PARAM_CITY_TYPE.
        /// </summary>
        async void SearchCity(CityType cityType)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add(NavigationParametersKeys.PARAM_CITY_TYPE, cityType);
            await navigationService.NavigateAsync("SearchCityPage", parameters);
        }

        public DelegateCommand SearchStateCommand { get; }
        async void SearchState()
        {
            await this.navigationService.NavigateAsync("SearchStatePage");
        }

        public DelegateCommand ScanTaxCodeCommand { get; }
        async void ScanTaxCodeAsync()
        {
            Result scanResult = await navigationService.NavigateToBarcodeScanner();
            // The code is written straight into the patient object, not through a setter of this
            // view model, so no property change is raised here.
            patient.TaxCode = scanResult.Text;
        }

        public DelegateCommand SignUpCommand { get; }
        async void SignUpAsync()
        {
            // The local check runs before any request. An invalid code shows an alert and nothing
            // is sent.
            var taxCodeSeemsOk = new TaxCodeVerify().IsValidTaxCode(patient.TaxCode);
            if (taxCodeSeemsOk)
            {
                try
                {
                    PatientService patientService = DependencyService.Get<PatientService>();

                    // Progress is set inside the try, so the finally below always clears it. The
                    // invalid tax code path never shows the indicator.
                    Progress = true;

                    string uname = await patientService.SignUpPatientAsync(patient);
                    // The patient is read back by tax code to get the stored Id, because the
                    // sign-up call returns only a username string.
                    User user = await patientService.GetPatientAsync(patient.TaxCode);
                    // Il nome dell'utente va inserito così perché con il plugin SharedPreferences assegnare un 
                    // oggetto al valore della preferenza comporta errori (l'oggetto viene assegnato a null).
                    IUserSettingsService preferences = DependencyService.Get<IUserSettingsService>();
                    preferences.Username = uname;
                    preferences.UserId = user.Id;
                    preferences.UserTaxCode = user.TaxCode;
                    preferences.UserRegistered = true;

                    if (mIsEdit)
                    {
                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add(NavigationParametersKeys.USER, user);
                        
                        // The "../" prefix removes this page from the stack and shows the patient
                        // data page with the freshly read user.
                        await this.navigationService.NavigateAsync("../PatientDataPage", parameters);
                    }
                    else
                    {
                        // Il nome dell'utente va inserito così perché con il plugin SharedPreferences assegnare un 
                        // oggetto al valore della preferenza comporta errori (l'oggetto viene assegnato a null).
                        preferences.Username = uname;
                        preferences.UserId = user.Id;
                        preferences.UserTaxCode = user.TaxCode;
                        preferences.UserRegistered = true;

                        NavigationParameters parameters = new NavigationParameters();
                        parameters.Add(NavigationParametersKeys.IS_FIRST, true);
                        
                        // The absolute path resets the stack to MainPage. IS_FIRST marks the first
                        // arrival after sign-up.
                        await this.navigationService.NavigateAsync("/MainPage", parameters);
                    }
                }
                catch (LcError e)
                {
                    Debug.WriteLine(e.StackTrace);
                    if (e is UserAlreadyExistsError)
                        await this.userDialogs.AlertAsync(Translator.Instance.Translate("error_create_patient_already_exists"), Translator.Instance.Translate("error_request"), "OK");
                    else if (e is StructureAreaIDNotFoundError || e is UserAreaIDNotFoundError || e is HttpServiceError || e is HttpServiceTimeoutError)
                    {
                        // As on the search page, these errors clear the stored tokens and restart
                        // the app at the welcome page.
                        await this.userDialogs.AlertAsync(Translator.Instance.Translate("generic_error"), Translator.Instance.Translate("error_request"), "Ok");
                        DependencyService.Get<IUserSettingsService>().ClearUserTokens();
                        await this.navigationService.NavigateAsync("/WelcomePage");
                    }
                    else
                        await this.userDialogs.AlertAsync(e.Message, Translator.Instance.Translate("error_request"), "Ok");
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.StackTrace);
                    await this.userDialogs.AlertAsync(Translator.Instance.Translate("generic_error"), Translator.Instance.Translate("error_request"), "Ok");
                }
                finally
                {
                    Progress = false;
                }
            }
            else
            {
                // The title is a fixed string, unlike the translated titles of the other alerts.
                await userDialogs.AlertAsync(Translator.Instance.Translate("error_create_patient_sign_up_invalid_tax_code"), "TAX CODE ERROR", "Ok");
            }
        }
        
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(NavigationParametersKeys.PATIENT))
            {
                // Patient is set through the property so the bound form refreshes. The date field
                // below is written directly, so its text is formatted explicitly on the next line.
                Patient = (User) parameters[NavigationParametersKeys.PATIENT];
                selectedBirthDate = patient.BirthDate.GetValueOrDefault();
                SelectedBirthDateText = selectedBirthDate.ToString("dd/MM/yyyy");
                mIsEdit = true;
            }
            else
            {
                // For a new patient, the birth date defaults to 21 years before today and both
                // cities start as the null city object.
                Patient = new User();
                SelectedBirthDateText = "";
                selectedBirthDate = DateTime.Now.AddYears(-21);
                SelectedBirthDateText = selectedBirthDate.ToString("dd/MM/yyyy");
                patient.City = City.NullCityInstance;
                patient.ResidenceCity = City.NullCityInstance;
                // The birth state and residence state start as the null state object; an edited
                // patient keeps its own.
                patient.State = State.NullStateInstance;
                patient.ResidenceState = State.NullStateInstance;
                
                mIsEdit = false;
            }
        }

        #region Set Datepicker's Event

        /// <summary>
        /// Each call adds another DateSelected subscription to the picker.
        /// </summary>
        private void SetDatePickerTextFormatsAndEvents(DatePicker datePicker)
        {
            datePicker.IsVisible = true;

            datePicker.DateSelected += HandleDateSelected;
        }

        void HandleDateSelected(object s, DateChangedEventArgs e)
        {
            TryModifyBirthDatePicker();
        }

        /// <summary>
        /// The text is reassigned only when the formatted date differs from what is shown, so
        /// picking the same date raises no change. Day and month are zero-padded, and the year has
        /// four digits.
        /// </summary>
        void TryModifyBirthDatePicker()
        {
            string birthDate = selectedBirthDate.ToString("dd/MM/yyyy");
            string representedDateText = selectedBirthDateText;
            if (birthDate != representedDateText)
            {
                SelectedBirthDateText = birthDate;
            }
        }

        #endregion
    }
}
