/*
 * Lets the user look up patients by first and last name, loads every page the server returns, and
 * closes with the chosen or newly registered patient in SelectedPatient. A click on a result first
 * checks working groups against the current doctor. Depending on
 * DoctorHelper.ChooseWorkingGroupAfter, this goes through SelectWorkingGroupWindowNew dialogs or a
 * PUT that adds the current working group to the patient, before Finish sets the result. Column
 * headers sort the loaded list; the last clicked header and its direction are kept in two fields
 * so a second click reverses the order.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCapture.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace LiveCapture
{
    public partial class SearchPatientWindow : Window
    {
        /// <summary>
        /// Header of the most recent sort; its arrow template is cleared when a different header is
        /// sorted.
        /// </summary>
        private GridViewColumnHeader mLastHeaderClicked;
        /// <summary>
        /// Direction of that sort, flipped when the same header is clicked again.
        /// </summary>
        private ListSortDirection mLastDirection;

        /// <summary>
        /// With DataContext set to the window itself, these properties are what the view's bindings
        /// read and write.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Set only in Finish, just before the dialog result becomes true.
        /// </summary>
        public User SelectedPatient { get; set; }

        public SearchPatientWindow()
        {
            Logger.Info("Enter");
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            DataContext = this;
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            Logger.Info("Enter");
            // Both names are required, and the search runs without a tax code, so that parameter
            // goes out empty.
            if (!string.IsNullOrEmpty(FirstName) && !string.IsNullOrEmpty(LastName))
            {
                SearchPatientsAsync(LastName, FirstName);
            }
            else
            {
                MessageBox.Show(Properties.Resources.MandatoryFileds, Properties.Resources.Attention, MessageBoxButton.OK);
            }
        }

        private async Task SearchPatientsAsync(string lastName, string firstName, string taxCode = null, bool retry = true)
        {
            Logger.Info("Enter");
            try
            {
                SetLoading(true);
                var patients = new List<User>();
                // A fresh PagedList acts as the cursor: each response replaces it, so the next
                // request asks for the page after the one just returned, and the loop stops once a
                // response has Last set.
                var result = new PagedList<User>();
                while (!result.Last)
                {
                    // Names go into the query string escaped, and a null value is sent as an
                    // empty one.
                    var url = $"patients/inter-groups?taxCode={Uri.EscapeDataString(taxCode ?? "")}&firstName={Uri.EscapeDataString(firstName ?? "")}&lastName={Uri.EscapeDataString(lastName ?? "")}&page={result.Number + 1}";
                    result = await Network.HttpServices.Instance.GetPagedListAsync<User>(url);

                    // Pages are appended in request order, so the combined list keeps the server's
                    // paging order.
                    patients.AddRange(result);
                }

                // The list is swapped in only after all pages have loaded; a failure on any page
                // leaves the earlier results showing.
                patientList.ItemsSource = patients;

                SetLoading(false);
            }
            catch (Exception e)
            {
                // Loading is cleared before any retry; the retried call sets it again itself.
                SetLoading(false);
                Logger.Error(e, "PatientListAync");
                // On an authorization error the session is dropped and one silent login is tried,
                // once; other errors are only logged and the window stays as it was.
                if (retry && (DoctorHelper.IsUnauthorized(e) || HttpServicesHelper.IsForbidden(e)))
                {
                    DoctorHelper.Logout(false, false);
                    // A successful auto login repeats the whole search; anything else sends the
                    // user back to login with every window closed.
                    if (await DoctorHelper.AutoLoginAsync() == LoginResult.Ok)
                    {
                        await SearchPatientsAsync(lastName, firstName, taxCode, false);
                    }
                    else
                    {
                        UiHelper.ShowLoginClosingAllWindows();
                    }
                }
            }
        }

        /// <summary>
        /// With ChooseWorkingGroupAfter, the group is picked after the patient, in one of two
        /// dialogs depending on whether the doctor and patient share a group. Otherwise the patient
        /// must already be in the current working group or be added to it. A dismissed dialog or a
        /// No answer leaves this window open.
        /// </summary>
        public async void PatientListView_ItemClick(object sender, MouseButtonEventArgs e)
        {
            Logger.Info("Enter");

            if (sender is ListViewItem clickedItem) {
                var patient = clickedItem.Content as User;
                if (DoctorHelper.ChooseWorkingGroupAfter)
                {
                    var doctorGroups = DoctorHelper.CurrentDoctor.UserGroups;
                    var patientGroups = patient.UserGroups;

                    // Contains uses the equality of UserGroup, so the shared-group test depends on
                    // how that type compares.
                    if (doctorGroups.Any(x => patientGroups.Contains(x)))
                    {
                        var selectSharedGroupWindow = new SelectWorkingGroupWindowNew(patient, SelectWorkingGroupWindowNew.ChooseType.SelectMatched);
                        var selectSharedGroupResult = selectSharedGroupWindow.ShowDialog();

                        // A null or false result falls through and keeps the search window open.
                        if (selectSharedGroupResult != null && selectSharedGroupResult.Value)
                        {
                            Finish(patient);
                            return;
                        }
                    }
                    else if (MessageBox.Show(Properties.Resources.SelectedPatientIsNotPresentInAnyOfYourGroups, Properties.Resources.Attention, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // The patient shares no group with the doctor, so this dialog lists all of
                        // the doctor's groups as import targets.
                        var selectWorkingGroupWindow = new SelectWorkingGroupWindowNew(patient, SelectWorkingGroupWindowNew.ChooseType.ImportGroupToPatient);
                        var selectWorkingGroupResult = selectWorkingGroupWindow.ShowDialog();

                        if (selectWorkingGroupResult != null && selectWorkingGroupResult.Value)
                        {
                            Finish(patient);
                        }
                    }
                }
                else if(!patient.UserGroups.Contains(DoctorHelper.CurrentWorkingGroup))
                {
                    // The patient lacks the current working group; on Yes the group is added on
                    // the server.
                    if (MessageBox.Show(string.Format(Properties.Resources.PatientNotInWorkingGroup, DoctorHelper.CurrentWorkingGroup.Name), Properties.Resources.Attention, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        try
                        {
                            // The server's returned patient replaces the local one and is what
                            // Finish hands back.
                            patient = await UpdatePatientGroupAsync(patient, DoctorHelper.CurrentWorkingGroup);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "UpdatePatientGroupAsync");
                            UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                            // Nothing is selected and the window stays open, so the user can pick
                            // again.
                            return;
                        }
                        Finish(patient);
                    }
                }
                else
                {
                    Finish(patient);
                }
            }
           
        }

        /// <summary>
        /// This adds the group to the caller's patient object before the PUT, and takes it out
        /// again when the request fails.
        /// </summary>
        private async Task<User> UpdatePatientGroupAsync(User patient, UserGroup userGroup)
        {
            // The caller's User is changed in place, so anything else holding this object sees the
            // added group while the request is in flight.
            Logger.Info("Enter - Group Name: {0}", userGroup.Name);                
            patient.UserGroups.Add(userGroup);
            try
            {
                return await HttpServices.Instance.PutObjectAsync<User>("patients", patient);
            }
            catch
            {
                patient.UserGroups.Remove(userGroup);
                throw;
            }
        }

        private void NewPatient_Click(object sender, RoutedEventArgs e)
        {
            Logger.Info("Enter");
            var window = new RegistrationPatientWindow();
            var result = window.ShowDialog();
            // Only a confirmed registration finishes this window with the new patient; otherwise
            // the search stays open.
            if (result.Value)
            {
                Finish(window.NewPatient);
            }
        }

        private void Finish(User patient)
        {
            Logger.Info("Enter");
            SelectedPatient = patient;
            // The caller's ShowDialog returns true, and the caller then reads SelectedPatient.
            DialogResult = true;
            Close();
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            ListSortDirection direction = default;

            // Clicks on the padding header after the last column, or before any search has filled
            // the list, are ignored.
            if (e.OriginalSource is GridViewColumnHeader headerClicked &&
                patientList.ItemsSource != null &&
                headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                // Example: a first click on a column sorts ascending, a second click on it sorts
                // descending, and a third sorts ascending again; a click on another column starts
                // again at ascending.
                if (headerClicked != mLastHeaderClicked)
                {
                    direction = ListSortDirection.Ascending;
                }
                else
                {
                    if (mLastDirection == ListSortDirection.Ascending)
                    {
                        direction = ListSortDirection.Descending;
                    }
                    else
                    {
                        direction = ListSortDirection.Ascending;
                    }
                }

                // The sort property is the column's binding path, falling back to the header text
                // when the column has no plain Binding.
                var header = (headerClicked.Column.DisplayMemberBinding as Binding)?.Path.Path
                    ?? headerClicked.Column.Header as string;

                Sort(header, direction);

                if (direction == ListSortDirection.Ascending)
                {
                    headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                }
                else
                {
                    headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
                }

                // Remove arrow from previously sorted header  
                if (mLastHeaderClicked != null && mLastHeaderClicked != headerClicked)
                {
                    mLastHeaderClicked.Column.HeaderTemplate = null;
                }

                mLastHeaderClicked = headerClicked;
                mLastDirection = direction;
            }
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            // Sorting works on the collection's default view, so the underlying list keeps its
            // server order.
            var dataView = CollectionViewSource.GetDefaultView(patientList.ItemsSource);

            // Clearing first means only one column sorts at a time.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }

        private void SetLoading(bool loading)
        {
            Logger.Info("Enter - {0}", loading);
            busyIndicator.IsBusy = loading;
        }

    }
}
