/*
 * Validates a password-change form and submits the change. InitChangePasswordCommand checks the
 * old, new and confirmation fields in that order and stops at the first empty or mismatched one
 * with an alert. It then calls ChangeUserPasswordAsync and opens the measurements tab of the
 * tabbed page. ChangeUserPasswordAsync first checks the old password through
 * Utils.GetLoggedInUser. Outside single-user mode it sends the new password to the web API,
 * signing in with the stored user name and password hash, and turns the returned status text into
 * alerts; in single-user mode the new password is only written to local settings.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using LiveCaptureCommons.WebApiServices;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;

namespace LiveCapture.ViewModels
{
    public class ChangeUserPasswordPageViewModel : ViewModelBase
    {
        private string oldPassword;
        private string newPassword;
        private string confirmNewPassword;

        public string OldPassword
        {
            set => SetProperty(ref oldPassword, value);
        }

        public string NewPassword
        {
            set => SetProperty(ref newPassword, value);
        }

        public string ConfirmNewPassword
        {
            set => SetProperty(ref confirmNewPassword, value);
        }

        public DelegateCommand ChangePasswordCommand { get; }

        public ChangeUserPasswordPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            ChangePasswordCommand = new DelegateCommand(InitChangePasswordCommand);
        }

        private async void InitChangePasswordCommand()
        {
            // A missing or empty password is rejected, but a password of only spaces passes.
            if (string.IsNullOrEmpty(oldPassword))
            {
                await Utils.ShowAlert(Utils.Resources.GetString("ErrorOldPasswordCannotBeEmpty"),
                    Utils.PLEASE_VALIDATE_YOUR_INPUT);
                return;
            }

            if (string.IsNullOrEmpty(newPassword))
            {
                await Utils.ShowAlert(Utils.Resources.GetString("ErrorNewPasswordCannotBeEmpty"),
                    Utils.PLEASE_VALIDATE_YOUR_INPUT);
                return;
            }

            if (string.IsNullOrEmpty(confirmNewPassword))
            {
                await Utils.ShowAlert(Utils.Resources.GetString("ErrorConfirmNewPasswordCannotBeEmpty"),
                    Utils.PLEASE_VALIDATE_YOUR_INPUT);
                return;
            }

            // Equals is an ordinal, case-sensitive comparison. newPassword cannot be null here
            // because of the check above.
            if (!newPassword.Equals(confirmNewPassword))
            {
                await Utils.ShowAlert(Utils.Resources.GetString("ErrorConfirmPasswordDoesNotMatch"),
                    Utils.PLEASE_VALIDATE_YOUR_INPUT);
                return;
            }

            // The success alert appears only when the change reports true. The navigation below
            // runs in every branch that reaches this point.
            if (await ChangeUserPasswordAsync(Utils.UrlServerAddress))
                await Utils.ShowAlert(Utils.Resources.GetString("PasswordChanged"));

            await NavigationService.NavigateAsync(new Uri("/TabbedPage?selectedTab=MeasurementsTab",
                UriKind.Relative));
        }

        private async Task<bool> ChangeUserPasswordAsync(string serverUrl)
        {
            try
            {
                var loggedInUser = await Utils.GetLoggedInUser(oldPassword);
                // A null user ends the change with false, before any server call or settings
                // write.
                if (loggedInUser == null) return false;

                if (!Utils.IsSingleUserMode)
                {
                    // The API client signs in with the current credentials, taken before the new
                    // password is stored anywhere.
                    var api = new WebApiService(serverUrl, loggedInUser.UserName, loggedInUser.PasswordHash);

                    var changePasswordResult = await api.ChangePasswordAsync(loggedInUser.Id, newPassword);

                    // The service reports its outcome as a status string, so success is a text
                    // comparison with "OK", the name of HttpStatusCode.OK.
                    if (changePasswordResult.Equals(HttpStatusCode.OK.ToString()))
                    {
                        return true;
                    }

                    // The other known outcomes are matched on the literal strings "Not Found" and
                    // "Unauthorized". Any other text falls to the generic error.
                    switch (changePasswordResult)
                    {
                        case "Not Found":
                            await Utils.ShowAlert(
                                Utils.Resources.GetString("ErrorUserNotFound"),
                                Utils.CAPTION_REGISTRATION_FAILED);
                            return false;
                        case "Unauthorized":
                            await Utils.ShowAlert(
                                Utils.Resources.GetString("ChangePasswordUnauthorized"),
                                Utils.CAPTION_REGISTRATION_FAILED);
                            return false;
                        default:
                            await Utils.ShowAlert(
                                Utils.Resources.GetString("ErrorChangePasswordUnknown"));
                            return false;
                    }
                }

                // Reached only in single-user mode. Local settings receive the user name and the
                // new password, and nothing is sent to a server.
                Utils.SetUserLogin(loggedInUser.UserName);
                Utils.SetUserPassword(newPassword);
                return true;
            }
            catch (Exception)
            {
                // In demo mode a failure here shows no alert.
                if (!Utils.IsDemoMode)
                    await Utils.ShowAlert(
                        Utils.Resources.GetString("ErrorWriteSettings"));
            }

            return false;
        }
    }
}
