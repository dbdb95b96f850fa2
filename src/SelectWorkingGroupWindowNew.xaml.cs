/*
 * Lets the doctor pick a working group, either from all of their groups or, for a given patient,
 * from the groups they share with the patient or the ones the patient is not yet in. The group
 * list is built once the window has rendered, and some cases close at once without offering a
 * choice. A pick sets DoctorHelper.CurrentWorkingGroup and SelectedUserGroup. In import mode the
 * patient is first added to the group on the server. The window can open a second copy of itself
 * in import mode and pass that result back to its own caller.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCapture.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace LiveCapture
{
    public partial class SelectWorkingGroupWindowNew : Window
    {
        /// <summary>
        /// Select lists all of the doctor's groups. The other two modes read the patient's groups
        /// and list either the shared groups or the doctor's groups the patient lacks.
        /// </summary>
        public enum ChooseType
        {
            Select,
            SelectMatched,
            ImportGroupToPatient,
        };
        private readonly User mPatient;
        private readonly ChooseType mChooseType;

        public UserGroup SelectedUserGroup { get; private set; }

        public SelectWorkingGroupWindowNew(User patient = null, ChooseType chooseType = ChooseType.SelectMatched)
        {
            InitializeComponent();
            mPatient = patient;
            mChooseType = chooseType;
        }

        /// <summary>
        /// Groups are built here rather than in the constructor, so the paths that close at once
        /// run with the window already shown.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            InitGroups();
        }

        private void InitGroups()
        {
            Logger.Info("Enter");
            Logger.Info("Choose type: {0}", mChooseType);
            if (mChooseType == ChooseType.Select)
            {
                // Only two or more groups need a choice.
                if (DoctorHelper.CurrentDoctor.UserGroups.Count > 1)
                {
                    InitRadioButtons(DoctorHelper.CurrentDoctor.UserGroups);
                }
                else
                {
                    Logger.Info("Doctor user group is only one");
                    // This path sets SelectedUserGroup but not CurrentWorkingGroup, unlike a pick
                    // made with a radio button.
                    DialogResult = true;
                    // A doctor with no group selects none.
                    SelectedUserGroup = DoctorHelper.CurrentDoctor.UserGroups.FirstOrDefault();
                    Close();
                }
            }
            else
            {
                var patientMatchingUserGroups = DoctorHelper.CurrentDoctor.UserGroups.Where(it => mPatient.UserGroups.Contains(it)).ToList();
                var patientMismatchingUserGroups = DoctorHelper.CurrentDoctor.UserGroups.Where(it => !mPatient.UserGroups.Contains(it)).ToList();

                // Example: if the doctor is in groups A and B and the patient only in A, there is
                // one match and one mismatch, so the buttons are shown. The automatic pick applies
                // only when the doctor's single group is also the patient's, and it leaves
                // SelectedUserGroup null.
                if(patientMatchingUserGroups.Count == 1 && patientMismatchingUserGroups.Count == 0)
                {
                    Logger.Info("Only one group. Automatic selection");
                    DoctorHelper.CurrentWorkingGroup = patientMatchingUserGroups[0];
                    DialogResult = true;
                    Close();
                    return;
                }

                // SelectMatched shows the shared groups; ImportGroupToPatient shows the doctor's
                // groups the patient lacks.
                InitRadioButtons(mChooseType == ChooseType.SelectMatched ? patientMatchingUserGroups : patientMismatchingUserGroups);

                // With no group left to import the patient into, the import option is hidden.
                if (patientMismatchingUserGroups.Count < 1)
                {
                    importPatientToAnotherGroup.Visibility = Visibility.Collapsed;
                    separator.Visibility = Visibility.Collapsed;
                }
            }

            // These modes show only the list, with no import option or message; import mode also
            // changes the title.
            if(mChooseType == ChooseType.ImportGroupToPatient || mChooseType == ChooseType.Select)
            {
                separator.Visibility = Visibility.Collapsed;
                importPatientToAnotherGroup.Visibility = Visibility.Collapsed;
                message.Visibility=Visibility.Collapsed;

                if(mChooseType == ChooseType.ImportGroupToPatient)
                {
                    title.Text = Properties.Resources.SelectNewGroupInWichToImportPatient;
                }
            }
        }

        private void InitRadioButtons(List<UserGroup> userGroups)
        {
            Logger.Info("Enter");
            // Each button carries the group id in Tag and the name in Content, which
            // RadioButton_Click turns back into a group.
            foreach (var userGroup in userGroups)
            {
                RadioButton button = new RadioButton
                {
                    Content = userGroup.Name,
                    Tag = userGroup.Id,
                };
                button.Click += RadioButton_Click;
                dynamicRadioButtonsContainer.Children.Add(button);
            }
        }

        private async void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // The rebuilt group holds only Id and Name, and it is a new object rather than one
            // from the doctor's list.
            var group = new UserGroup
            {
                Id = (sender as RadioButton).Tag.ToString(),
                Name = (sender as RadioButton).Content.ToString(),
            };

            if (mChooseType == ChooseType.SelectMatched || mChooseType == ChooseType.Select)
            {
                DoctorHelper.CurrentWorkingGroup = group;
                DialogResult = true;
                SelectedUserGroup = group;
                Close();
            }
            else
            {
                // Import mode asks before changing the patient; a No leaves the window open.
                if (MessageBox.Show(string.Format(Properties.Resources.ThePatientInNotPresentOnGroupX, group.Name), "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The working group changes only after the patient update has succeeded.
                    try
                    {
                        await UpdatePatientGroupAsync(mPatient, group);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "UpdatePatientGroupAsync");
                        UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                        return;
                    }
                    DoctorHelper.CurrentWorkingGroup = group;
                    DialogResult = true;
                    SelectedUserGroup = group;
                    Close();
                }
            }

            // Logged for every click, including declined or failed imports.
            Logger.Debug("Selected User Group ID: {0}", group.Id);
        }

        private void ImportPatientToAnotherGroup_Click(object sender, RoutedEventArgs e)
        {
            Logger.Info("Enter");
            // The nested dialog is modal, and its true, false or null result becomes this window's
            // result. The group it set in CurrentWorkingGroup is what the caller sees, while this
            // window's SelectedUserGroup stays unset.
            var window = new SelectWorkingGroupWindowNew(mPatient, ChooseType.ImportGroupToPatient);
            var result = window.ShowDialog();
            window.Close();
            DialogResult = result;
            Close();
        }

        private async Task<User> UpdatePatientGroupAsync(User patient, UserGroup userGroup)
        {
            Logger.Info("Enter - Group name: {0}", userGroup.Name);
            // The group is added to the patient object in place before the PUT. The returned User
            // is passed back, but RadioButton_Click does not use it.
            patient.UserGroups.Add(userGroup);
            try
            {
                return await HttpServices.Instance.PutObjectAsync<User>("patients", patient);
            }
            catch
            {
                // The patient keeps only the groups the server saved.
                patient.UserGroups.Remove(userGroup);
                throw;
            }
        }
    }
}
