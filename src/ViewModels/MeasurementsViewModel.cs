/*
 * Drives the filterable, paged measurement history. Category toggles are built once on the first
 * navigation that carries no user, and any categories passed in as "selectedActions" are
 * pre-selected. The first load starts only when no category has been picked yet and the list is
 * still empty. Picking a category clears the list, reloads it with or without the filter and
 * broadcasts the selected category ids. Opening a new measurement rebuilds the stack as tabs, then
 * patient home, then the measurement page.
 */
using LiveCapture.Utility;
using LiveCapture.ViewModels.MeasurementPage;
using LiveCapture.ViewModels.PatientPage;
using LiveCapture.Views;
using LiveCapture.Views.MeasurementPage;
using LiveCapture.Views.PatientPage;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Service.Admin;
using LiveCaptureCommons.Service.Patient;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace LiveCapture.ViewModels
{
    public partial class MeasurementsViewModel : PagedListViewModel<Measurement>, INavigationAware
    {
        #region members variables

        /// <summary>
        /// Filter toggles bound to the view; created once in OnNavigatedTo and kept across later
        /// navigations so selections survive.
        /// </summary>
        private ObservableCollection<CheckableMeasurementCategory> measurementCategories;
        private Measurement selectedMeasurement;
        private DateTime fromDate;
        private DateTime toDate;
        private bool showPatientInfo;

        private bool mPushPatientHomeBefeoreNavigateToMeasurementPage = false;

        #endregion
        #region properties

        /// <summary>
        /// Set to true after the user picks a category; from then on OnNavigatedTo no longer starts
        /// the initial load, which would otherwise reload without the user's filter.
        /// </summary>
        private bool mLoadMeasurements;

        private bool mArePatientMeasurements;

        public ObservableCollection<CheckableMeasurementCategory> MeasurementCategories { get => measurementCategories; set => SetProperty(ref measurementCategories, value); }

        public Measurement SelectedMeasurement { get => selectedMeasurement; set => SetProperty(ref selectedMeasurement, value); }

        public DateTime FromDate { get => fromDate; set => SetProperty(ref fromDate, value); }

        public DateTime ToDate { get => toDate; set => SetProperty(ref toDate, value); }

        public bool ShowPatientInfo { get => showPatientInfo; set => SetProperty(ref showPatientInfo, value); }

        /// <summary>
        /// Reads the clock on every get and returns UTC, not local time.
        /// </summary>
        public DateTime DateNow => DateTime.UtcNow;

        #endregion
        #region Commands

        public DelegateCommand<CheckableMeasurementCategory> SelectMeasurementCategoryCommand { get; }
        public DelegateCommand LoadMeasurementsCommand { get; }

        public override DelegateCommand LoadMoreItemsCommand{ get; }
        
        public override DelegateCommand RefreshCommand { get; }

        public DelegateCommand SelectedMeasurementCommand{ get; }

        #endregion

        #region constructors
        /// <summary>
        /// Async methods are wrapped in lambdas, so DelegateCommand runs them fire-and-forget and
        /// does not stop a second execution while one is still running.
        /// </summary>
        public MeasurementsViewModel()
        {
            LoadMeasurementsCommand = new DelegateCommand(async () => await LoadMeasurements());
            LoadMoreItemsCommand = new DelegateCommand(async () => await LoadMoreItems());
            RefreshCommand = new DelegateCommand(async () => await Refresh());
            SelectMeasurementCategoryCommand = new DelegateCommand<CheckableMeasurementCategory>(OnSelectMeasurementCategory);
            SelectedMeasurementCommand = new DelegateCommand(async () => await OpenMeasurement());    
        }    

        #endregion

        #region Initialization

        /// <summary>
        /// Async void: callers cannot await it, and an exception from InitializeMeasurements is not
        /// returned to the caller.
        /// </summary>
        private async void Init()
        {
            await InitializeMeasurements();

        }

        #endregion


        #region navigation Helpers

        private async void NavigateToMeasurementPage()
        {
            // The role check is given no group; Item1 is the user group and Item2 the patient, and
            // a null patient cancels navigation.
            var result = await CheckAbilityUseFeatureByRole(null);
            if (result.Item2 == null)
                return;

            DoNavigateToMeasurementPage(result.Item2, result.Item1);
        }

        /// <summary>
        /// The three steps run in order: reset to Main/Tabs, push PatientHome, then push the
        /// measurement page, so the measurement page sits above patient home.
        /// </summary>
        private async void DoNavigateToMeasurementPage(User patient, UserGroup userGroup = null)
        {

            await NavigationService.NavigateAsync(AppViewModel.Main + "/" + AppViewModel.Tabs);
            await NavigationService.NavigateAsync(AppViewModel.PatientHome);

            var navigationParams = new NavigationParameters
            {
                {MeasurementViewModel.SelectedPatientKey, patient}
            };
            // The group is passed only when one was resolved, under the
            // UserGroup.DefaultUserGroupRole key.
            if (userGroup != null)
            {
                navigationParams.Add(UserGroup.DefaultUserGroupRole, userGroup);
            }            
            await NavigationService.NavigateAsync(MeasurementViewModel.ViewName, navigationParams);

        }


        #endregion

        #region INavigationAware implementation

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // With an empty parameter set nothing happens, not even the first load.
            if (parameters.Any())
            {
                // When a User arrives under UserObjectKey, only the patient-info flag is set: a
                // user in 2 groups gives true, one in 1 group gives false.
                if (parameters.ContainsKey(UserStruct.UserObjectKey) && parameters[UserStruct.UserObjectKey] is User user)
                {
                    ShowPatientInfo = user.UserGroups.Count > 1;
                }
                else
                {
                    if (MeasurementCategories == null)
                    {
                        // The list holds a single category built from
                        // UserStruct.NewDefaultInstance(), so the collection starts with exactly
                        // one toggle whose CategoryId is that category's Id.
                        var categoryIds = new List<DomainBase>() { new MeasurementCategory(UserStruct.NewDefaultInstance()) };
                        MeasurementCategories = new ObservableCollection<CheckableMeasurementCategory>(categoryIds.Select(i => new CheckableMeasurementCategory(i as MeasurementCategory) { CategoryId = i.Id }));
                        if ((parameters.ContainsKey("selectedActions") && parameters["selectedActions"] is ObservableCollection<ActionItem> items))
                        {
                            foreach(var c in items)
                            {
                                // Matches each ActionItem Id to a CategoryId. SingleOrDefault
                                // throws if two toggles share an id, and unmatched items are
                                // ignored.
                                var category = MeasurementCategories.SingleOrDefault(i => i.CategoryId == c.Id);
                                if (category != null)
                                {
                                    category.IsSelected = true;
                                }
                            }
                        }
                    }

                    if (!mLoadMeasurements)
                    {
                        // Items must already be set here, because Any() on a null collection
                        // throws.
                        if (!Items.Any())
                        {
                            Init();
                        }
                    }
                }
            }
        }


        #endregion

        #region Actions


        private async void OnSelectMeasurementCategory(CheckableMeasurementCategory category)
        {
            // The order matters: mark the filter as user-driven, clear the old rows, reload, then
            // broadcast.
            SelectMeasurementCategoryCommand.RaiseCanExecuteChanged();
            mLoadMeasurements = true;

            Items.Clear();
            // A null category or one flagged NoCategory reloads unfiltered (false); any other
            // reloads filtered (true).
            if (category == null || category.NoCategory)
            {
                await InitializeMeasurements(false);
            }
            else
            {
                await InitializeMeasurements(true);
            }

            // Sends the CategoryId list of every selected toggle under UpdateCategoriesMessage,
            // with a new EventArgs as the sender.
            MessagingCenter.Send(
               new EventArgs(),
               EventMessageNames.UpdateCategoriesMessage, MeasurementCategories.Where(i => i.IsSelected == true).Select(i => i.CategoryId).ToList());

        }

        #endregion

    }
}
