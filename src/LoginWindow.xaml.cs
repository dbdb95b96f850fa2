/*
 * Handles a manual login in a centred window. Once both fields are filled in, it copies the two
 * checkbox choices into static DoctorHelper flags and then awaits DoctorHelper.LoginAsync. It
 * passes the result to DoctorHelper.ManageLoginResult together with a callback that opens
 * HomeWindow, and logs out again whenever the result is not Ok. The busy indicator covers the
 * whole attempt.
 */
using LiveCapture.Helpers;
using LiveCapture.Properties;
using LiveCapture.Network;
using System.Threading.Tasks;
using System.Windows;

namespace LiveCapture
{
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            Logger.Info("Enter");
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            Logger.Info("Enter");
            // Both the username and the password must be non-empty before any login is attempted;
            // otherwise a warning is shown and nothing else happens.
            if(string.IsNullOrEmpty(usernameText.Text) || string.IsNullOrEmpty(passwordText.Password))
            {
                MessageBox.Show(Properties.Resources.SpecifyUsernameAndPassword, Properties.Resources.Attention, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            DoLogin();
        }

        private async Task DoLogin()
        {
            Logger.Info("Enter");
            SetLoading(true);
            string username = usernameText.Text;
            string password = passwordText.Password;
            // The checkbox value is a nullable bool, so an indeterminate (null) state counts as
            // false. Both flags are stored before the login because LoginAsync receives
            // KeepMeLoggedIn and the callback below reads ChooseWorkingGroupAfter.
            DoctorHelper.KeepMeLoggedIn = keepMeLoggedInCheckBox.IsChecked.HasValue && keepMeLoggedInCheckBox.IsChecked.Value;
            DoctorHelper.ChooseWorkingGroupAfter = chooseWorkingGroupAfterCheckBox.IsChecked.HasValue && chooseWorkingGroupAfterCheckBox.IsChecked.Value;
            Logger.Info($"Keep me logged in: {DoctorHelper.KeepMeLoggedIn}");
            Logger.Info($"Choose working group after: {DoctorHelper.ChooseWorkingGroupAfter}");
            var loginResult = await DoctorHelper.LoginAsync(username, password, DoctorHelper.KeepMeLoggedIn);
            Logger.Info($"Login result: {loginResult}");
            DoctorHelper.ManageLoginResult(loginResult, () =>
            {
                // When the working group is chosen now rather than later, the selection runs on
                // the UI thread and HomeWindow opens only if SelectWorkingGroup returns true;
                // otherwise this window stays open.
                if (!DoctorHelper.ChooseWorkingGroupAfter)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (DoctorHelper.SelectWorkingGroup())
                        {
                            ShowHomeWindow();
                        }
                    });
                }
                else
                {
                    ShowHomeWindow();
                }
            });

            // Any result other than Ok is followed by DoctorHelper.Logout(true, true), after the
            // result has been handed to ManageLoginResult.
            if (loginResult != LoginResult.Ok)
            {
                DoctorHelper.Logout(true, true);
            }
            SetLoading(false);
        }

        private void SetLoading(bool loading)
        {
            Logger.Info("Enter - {0}", loading);
            busyIndicator.IsBusy = loading;
        }

        /// <summary>
        /// The home window is shown before this one closes.
        /// </summary>
        private void ShowHomeWindow()
        {
            HomeWindow homeWindow = new HomeWindow();
            homeWindow.Show();
            this.Close();
        }
    }
}
