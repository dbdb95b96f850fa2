/*
 * Backs the patient registration form. The constructor starts with an empty patient and starts
 * loading the list of states. The save command can run only while every mandatory field passes
 * validation, and the birth-state selection decides whether a birth city is also required. Saving
 * first searches the server for a patient with the same tax code and stops if one is found.
 * Otherwise it fetches a suggested username, sets the type and a single working group (chosen in a
 * dialog or taken from the current one), and posts the patient. It then raises CheckInCompleted
 * with the created user or CheckInFailed with no user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCapture.Properties;

namespace LiveCapture.ViewModel
{
    public class RegistrationPatientViewModel : BaseViewModel
    {
        private List<State> states;

        public List<State> States
        {
            get { return states; }
            set { SetField(ref states, value); }
        }

        public Sex SexEnum { get; }

        private User patient;
        public User Patient
        {
            get { return patient; }
            set { SetField(ref patient, value); }
        }

        private bool birthCityMandatory;
        public bool BirthCityMandatory
        {
            get => birthCityMandatory;
            set => SetField(ref birthCityMandatory, value);
        }

        public RegistrationPatientViewModel()
        {
            // UserDetail and UserInfo are created here because validation dereferences
            // Patient.UserDetail directly.
            Patient = new User { UserDetail = new UserDetail(), UserInfo = new UserInfo() };
            // Not awaited: States stays null until the service answers; a failure shows the
            // generic error.
            LoadStatesAsync();
        }

        public event EventHandler<PatientEventArgs> CheckInCompleted;
        public event EventHandler<PatientEventArgs> CheckInFailed;

        private Command savePatientCommand;
        public Command SavePatientCommand
        {
            get
            {
                // Created once, on first read. ValidateMandatoryField acts as the predicate, and
                // the save uses Patient as it stands when the command runs.
                return savePatientCommand ?? (savePatientCommand =
                    new Command(obj => ValidateMandatoryField(), async obj => { await SavePatientAsync(Patient); }));
            }
            set => savePatientCommand = value;
        }

        private Command birthStateSelectionChangedCommand;

        public Command BirthStateSelectionChangedCommand
        {
            get
            {
                return birthStateSelectionChangedCommand ?? (birthStateSelectionChangedCommand =
                    new Command(obj => true, obj =>
                    {
                        if (obj != null && obj is State state)
                        {
                            // The birth city becomes mandatory only for the state whose Id is the
                            // string "100"; any other state clears the requirement. A null or
                            // non-State argument leaves the current value unchanged.
                            BirthCityMandatory = state.Id.Equals("100");
                        }
                    }));
            }
            set => birthStateSelectionChangedCommand = value;
        }

        public void IsAllowedNumberInput(object sender, TextCompositionEventArgs e)
        {
            // Any character outside ASCII 0-9 marks the input as handled, which cancels it. Typing
            // "7" passes, while "a" or "٧" is blocked.
            e.Handled = new System.Text.RegularExpressions.Regex("[^0-9]+").IsMatch(e.Text);
        }


        private async Task LoadStatesAsync()
        {
            Logger.Info("Enter");

            try
            {
                States = await HttpServices.Instance.GetListAsync<State>("states");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "LoadStates error");
                UiHelper.ShowErrorMessage(Resources.GenericError);
            }
        }

        private bool ValidateMandatoryField()
        {
            Logger.Info("Enter");
            // Each entry is true when a field fails, and the form is valid only if every entry is
            // false. All the entries are evaluated, so UserDetail must not be null. The tax code
            // must be exactly 16 characters, so a 15-character code fails.
            return new List<bool>
            {
                string.IsNullOrEmpty(Patient.TaxCode) || Patient.TaxCode.Length != 16,
                string.IsNullOrEmpty(Patient.FirstName),
                string.IsNullOrEmpty(Patient.LastName),
                Patient.BirthDate is null,
                Patient.UserDetail.BirthState is null,
                BirthCityMandatory && Patient.UserDetail.BirthCity is null
            }.All(i => i is false);
        }

        private async Task SavePatientAsync(User patient)
        {
            Logger.Info("Enter");
            try
            {
                IsLoading = true;

                // The duplicate lookup filters only on tax code (escaped) across groups; the names
                // are sent empty and the page is the first one.
                var path = $"patients/inter-groups?taxCode={Uri.EscapeDataString(patient.TaxCode)}&firstName=&lastName=&page=0";
                var existingUser = await HttpServices.Instance.GetPagedListAsync<User>(path);
                // A null result or an empty page means no duplicate. Otherwise the first match's
                // name is shown and the method returns without raising either event.
                if (existingUser is object && existingUser.Count > 0)
                {
                    MessageBox.Show(
                    string.Format(Resources.PatientAlreadyExists, existingUser[0].FirstName, existingUser[0].LastName),
                    Resources.Attention,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
                    return;
                }

                // The username is fetched only after the duplicate check passes, so it is not
                // requested for patients that already exist.
                patient.Username = await GetSuggestUsernameAsync(patient);
                patient.Type = "PATIENT";
                // The group list is replaced, not appended to, so the posted patient carries
                // exactly one group.
                patient.UserGroups = new List<UserGroup>();

                //chiedo all'utente il gruppo dove fare il check in
                if (DoctorHelper.ChooseWorkingGroupAfter)
                {
                    var selectWorkingGroupWindow = new SelectWorkingGroupWindowNew(null, SelectWorkingGroupWindowNew.ChooseType.Select);
                    var result = selectWorkingGroupWindow.ShowDialog();
                    if (result == true)
                    {
                        patient.UserGroups.Add(selectWorkingGroupWindow.SelectedUserGroup);
                    }
                    else
                    {
                        // Cancelling the dialog aborts the save silently: no event is raised, and
                        // the finally block still clears IsLoading.
                        return;
                    }
                }
                else
                {
                    patient.UserGroups.Add(DoctorHelper.CurrentWorkingGroup);
                }
                var createdUser = await HttpServices.Instance.PostObjectAsync<User>("patients", patient);
                // The post returns null when nothing was created, and that is reported the same
                // way as an exception.
                if (createdUser is object)
                {
                    FireCheckInCompleted(this, new PatientEventArgs(createdUser));
                }
                else
                {
                    FireCheckInFailed(this, new PatientEventArgs(null));
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "CheckIn error");
                // Failures in the lookup, the username request, the dialog or the post all end
                // here, always with a null patient.
                FireCheckInFailed(this, new PatientEventArgs(null));
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task<string> GetSuggestUsernameAsync(User patient)
        {
            // Names are escaped, and validation has already ensured they are non-empty. If
            // BirthDate were null, the year parameter would be sent empty.
            var path = $"systemUsers/available-username?firstName={Uri.EscapeDataString(patient.FirstName)}&lastName={Uri.EscapeDataString(patient.LastName)}&year={patient.BirthDate?.Year}";
            return await HttpServices.Instance.GetObjectAsync<string>(path);
        }


        private void FireCheckInCompleted(object sender, PatientEventArgs e)
        {
            CheckInCompleted?.Invoke(sender, e);
        }

        private void FireCheckInFailed(object sender, PatientEventArgs e) => CheckInFailed?.Invoke(sender, e);
    }

    public class PatientEventArgs : EventArgs
    {
        /// <summary>
        /// Null when raised by CheckInFailed.
        /// </summary>
        public User Patient { get; private set; }
        public PatientEventArgs(User patient)
        {
            Patient = patient;
        }
    }
}
