/*
 * Shows patients matching a last name, first name and tax code received through navigation, in a
 * paged list. From the list the user can open a patient's profile, make a patient the session's
 * current patient and go home, or start registering a new patient.
 */
using System;
using Acr.UserDialogs;
using LiveCapture.Network;
using LiveCapture.Services;
using LiveCapture.Utility;
using System.Threading.Tasks;
using LiveCapture.Views;
using LiveCaptureCommons.Domain;
using Prism.Commands;
using Prism.Navigation;

namespace LiveCapture.ViewModels
{
    public class SearchPatientResultViewModel : PagedListViewModel<User>, INavigationAware, INavigatedAware
    {
        private User selectedUser;
        public User SelectedUser { set { SetProperty(ref selectedUser, value); } }
        private bool patientNotFound = false;
        public bool PatientNotFound { get => patientNotFound; set { SetProperty(ref patientNotFound, value); } }
        public DelegateCommand<User> PatientDetailCommand { get; }
        public DelegateCommand RegisterNewPatientCommand { get; }
        public override DelegateCommand LoadMoreItemsCommand { get; }
        public override DelegateCommand RefreshCommand { get; }
        /// <summary>
        /// These hold the search criteria from navigation so that Init can repeat the same query
        /// later.
        /// </summary>
        private string mLastName;
        private string mFirstName;
        private string mTaxCode;

        public SearchPatientResultViewModel(INavigationService navigationService) : base(navigationService)
        {
            PatientDetailCommand = new DelegateCommand<User>(ShowPatientInfo);
            RegisterNewPatientCommand = new DelegateCommand(ShowSignUpPatientPage);
            LoadMoreItemsCommand = new DelegateCommand(async () =>
            {
                if (!Items.Last) await GetPatientsUsingNameTaxCodeAsync(mLastName, mFirstName, mTaxCode, PageNumber + 1);
            });
            RefreshCommand = new DelegateCommand(async () =>
            {
                await GetPatientsUsingNameTaxCodeAsync(mLastName, mFirstName, mTaxCode, 0, false);
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// Asks the server for one page of the patients that match; page 0 starts the list again,
        /// other pages are added to it.
        /// </summary>
        private async Task GetPatientsUsingNameTaxCodeAsync(string lastName, string firstName, string taxCode, int page, bool showLoading = true)
        {
            if (showLoading) UserDialogs.Instance.ShowLoading();
            try
            {
                var patients = await HttpServices.Instance.GetPagedListAsync<User>(HttpServicesHelper.RemoveNullsFromGetApi(
                    "patients/inter-groups?taxCode={0}&firstName={1}&lastName={2}&page={3}", taxCode, firstName, lastName, page));
                if (page == 0) Items.ClearAll();
                Items.AddRange(patients);
                Items.SetPaging(patients);
                PageNumber = page;
                PatientNotFound = Items.Count == 0;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                await userDialogs.AlertAsync(Translator.Instance.Translate("activity_searchpatient_server_inaccessible"), Translator.Instance.Translate("error_request"), "OK");
            }
            finally
            {
                if (showLoading) UserDialogs.Instance.HideLoading();
            }
        }

        public async void Init()
        {
            UserDialogs.Instance.ShowLoading();
            // The search is repeated starting at page 1, with the loading indicator shown until it
            // finishes.
            await GetPatientsUsingNameTaxCodeAsync(mLastName, mFirstName, mTaxCode, 1, false);
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// The session patient is set and awaited before navigating, so the home page sees the new
        /// patient. The absolute path rebuilds the navigation stack under the hamburger menu, which
        /// leaves no way back to these results.
        /// </summary>
        private async void ShowPatientMainPage(User patient, UserGroup userGroup = null)
        {
            await App.UnityContainer.Resolve<CurrentSessionSettings>().SetPatient(patient, userGroup);
            await NavigationService.NavigateAsync($"/HamburguerMenuPage/NavigationPage/{typeof(HomePage).Name}", animated: true);
        }

        private async void ShowSignUpPatientPage()
        {
            await NavigationService.NavigateAsync("SignUpPatientFirstPage", animated: true);
        }

        private async void ShowPatientInfo(User patient)
        {
            // The patient is passed under AppConstants.User, the key PatientProfileViewModel sends
            // on when it opens the editing page.
            var parameters = new NavigationParameters
            {
                { AppConstants.User, patient }
            };

            await NavigationService.NavigateAsync("PatientProfilePage", parameters, animated: true);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // The search runs only when exactly three parameters arrive. Any other count, such as
            // on a return from another page, leaves the current list and criteria unchanged.
            if (parameters.Count == 3)
            {
                // Reset list when navigating to screen
                PageNumber = 0;

                // These casts accept null values, but a missing key or a non-string value makes
                // the cast fail before the search starts.
                mLastName = (string)parameters["lastName"];
                mFirstName = (string)parameters["firstName"];
                mTaxCode = (string)parameters["taxCode"];
                // The search starts at the PageNumber just reset to 0, and it passes no fifth
                // argument, unlike Init.
                await GetPatientsUsingNameTaxCodeAsync(mLastName, mFirstName, mTaxCode, PageNumber);
            }

        }
    }
}
