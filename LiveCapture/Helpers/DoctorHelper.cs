using System;
using System.Windows;

namespace LiveCapture.Helpers
{
    /// <summary>The desktop program's part of DoctorHelper: it answers a login result and lets the doctor choose the working group.</summary>
    public static partial class DoctorHelper
    {
        public static void ManageLoginResult(LoginResult loginResult, Action onOk)
        {
            switch (loginResult)
            {
                case LoginResult.Ok:
                    onOk();
                    break;
                case LoginResult.WrongCredentials:
                    UiHelper.ShowErrorMessage(Properties.Resources.WrongCredentials);
                    break;
                case LoginResult.AccessDenied:
                    UiHelper.ShowErrorMessage(Properties.Resources.AccessDenied);
                    break;
                default:
                    UiHelper.ShowErrorMessage(Properties.Resources.GenericError);
                    break;
            }
        }

        /// <summary>Returns false when the doctor closes the choice without picking a group.</summary>
        public static bool SelectWorkingGroup()
        {
            var window = new SelectWorkingGroupWindowNew(null, SelectWorkingGroupWindowNew.ChooseType.Select);
            if (window.ShowDialog() != true)
            {
                return false;
            }
            CurrentWorkingGroup = window.SelectedUserGroup;
            return true;
        }
    }
}
