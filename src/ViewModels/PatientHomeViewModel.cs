/*
 * Backs the patient home screen. It builds a greeting from the current patient, or from the
 * signed-in user when there is none, and keeps a list of recent measurements. That list is loaded
 * from the constructor and loaded again on navigation if it is still empty. Every navigation
 * command first resets the stack to Main/Tabs. The selected measurement is cleared when the page
 * disappears, so the next selection starts from null.
 */
using LiveCapture.Domain.Security;
using LiveCapture.Utility;
using LiveCapture.ViewModels.MeasurementPage;
using LiveCapture.ViewModels.PatientPage;
using LiveCapture.Views;
using LiveCapture.Views.MeasurementPage;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Service.Admin;
using LiveCaptureCommons.Service.Patient;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;


namespace LiveCapture.ViewModels
{
    public partial class PatientHomeViewModel : ViewModelBase, IPageLifecycleAware, INavigatedAware
    {
        #region member variables

        /// <summary>
        /// Readonly, so the bound collection is filled in place and never replaced.
        /// </summary>
        private readonly ObservableCollection<Measurement> lastMeasurements;
        private Measurement selectedMeasurement;
        private bool isRefreshing;

        #endregion

        #region properties
        /// <summary>
        /// Recomputed on every read, from the current patient and today's date.
        /// </summary>
        public string PatientDisplayName { get => getPatientDisplayName(); }

        public Measurement SelectedMeasurement { get => selectedMeasurement; set => SetProperty(ref selectedMeasurement, value); }
        
        #endregion


        #region commands

        public DelegateCommand OpenMeasurementCategoriesPageCommand { get; }

        public DelegateCommand OpenMeasurementHistoyPageCommand { get; }

        public DelegateCommand OpenPatientProfileCommand { get; }

        public DelegateCommand RefreshMeasurementsCommand { get; }

        public DelegateCommand SelectedMeasurementCommand { get; }



        #endregion

        public ObservableCollection<Measurement> LastMeasurements => lastMeasurements;

        public bool IsRefreshing { get => isRefreshing; set => SetProperty(ref isRefreshing, value); }

        #region Constructor        

        public PatientHomeViewModel()
        {
            lastMeasurements = new ObservableCollection<Measurement>();

            OpenMeasurementCategoriesPageCommand = new DelegateCommand(OpenMeasurementCategoriesPage);
            OpenMeasurementHistoyPageCommand = new DelegateCommand(OpenMeasurementHistoryPage);
            OpenPatientProfileCommand = new DelegateCommand(OpenPatientProfilePage);
            RefreshMeasurementsCommand = new DelegateCommand(async () => await RefreshMeasurements());
            SelectedMeasurementCommand = new DelegateCommand(NavigateToMeasurementPage);
            // Init is async void, so the constructor returns before the measurements finish
            // loading.
            Init();
        }
        #endregion

        #region Initialization

        private async void Init()
        {
                await InitializeMeasurements();            
        } 

        #endregion

        #region Actions

        private async void OpenMeasurementCategoriesPage()
        {

            // Users for whom GetCanNotWorkOnBehalfOf is true only reach the tabs; others also get
            // the category page opened through CurrentPatientService cast to AppContext.
            if (AccessControlHelper.CurrentUser.GetCanNotWorkOnBehalfOf())
            {
                await NavigationService.NavigateAsync(AppViewModel.Main + "/" + AppViewModel.Tabs);
                return;
            }

            await NavigationService.NavigateAsync(AppViewModel.Main + "/" + AppViewModel.Tabs);
            (CurrentPatientService as AppContext).OpenMeasurementCategoryPage();
        }

        private async void OpenMeasurementHistoryPage()
        {
            await NavigationService.NavigateAsync(AppViewModel.Main + "/" + AppViewModel.Tabs);
        }

        private async void OpenPatientProfilePage()
        {
            // Two steps: reset to tabs, then push PatientHome/Patients relative to that.
            await NavigationService.NavigateAsync(AppViewModel.Main + "/" + AppViewModel.Tabs);
            await NavigationService.NavigateAsync(AppViewModel.PatientHome + "/" + AppViewModel.Patients);
        }

        private async void NavigateToMeasurementPage()
        {
            // Guards against an empty selection, such as after OnDisappearing has reset it.
            if (selectedMeasurement == null)
                return;

            var navigationParams = new NavigationParameters
            {
                {MeasurementViewModel.SelectedMeasurementKey, SelectedMeasurement}
            };
            await NavigationService.NavigateAsync(MeasurementViewModel.ViewName, navigationParams);
        }

        #endregion

        public void OnAppearing()
        {
        }


        #region INavigationAware implementation

        public void OnDisappearing()
        {
            SelectedMeasurement = null;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Skips the load when the constructor's load has already filled the list.
            if (lastMeasurements.Count == 0)
                LoadLastMeasurements();
        }
        private async void LoadLastMeasurements()
        {
            await InitializeMeasurements();
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Example with a patient: "Hi &lt;DisplayName&gt;, Monday 05 March". The weekday comes
        /// from the DayOfWeek name, and the day and month are formatted in en-US from local time.
        /// </summary>
        private string getPatientDisplayName()
        {
            try
            {               
                var patient = CurrentPatientService.GetCurrentPatient()?.CurrentPatient;
                if (patient != null)
                {
                    return $"{Labels.Hi} {patient.DisplayName}, {DateTime.Now.DayOfWeek} {DateTime.Now.ToString("dd MMMM", new System.Globalization.CultureInfo("en-US"))}";
                }
                else
                {
                    // Without a patient, the text uses the first two characters of the user's name
                    // plus a label keyed by the first role with spaces turned into underscores;
                    // for example, role "Care Giver" gives key "Care_Giver".
                    var labelManager = AccessControlHelper.GetLabelManager();

                    return  $"{Labels.Hi} {AccessControlHelper.CurrentUser.Name.Substring(0,2)} {labelManager.GetLabelFor($"{AccessControlHelper.CurrentUser.Roles[0].ToString().Replace(" ", "_")}")}, {DateTime.Now.DayOfWeek} {DateTime.Now.ToString("dd MMMM", new System.Globalization.CultureInfo("en-US"))}";
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return "";
            }
        }

        #endregion

    }
}
