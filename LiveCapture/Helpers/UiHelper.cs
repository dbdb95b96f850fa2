using System;
using System.Linq;
using System.Windows;

namespace LiveCapture.Helpers
{
    /// <summary>Message boxes and window changes that helpers and windows ask for from any thread.</summary>
    public static class UiHelper
    {
        public static void ShowErrorMessage(string message)
        {
            RunOnUiThread(() => MessageBox.Show(message, Properties.Resources.Attention, MessageBoxButton.OK, MessageBoxImage.Error));
        }

        /// <summary>OK goes on; Cancel or closing the box declines.</summary>
        public static MessageBoxResult ShowWarningMessage(string message)
        {
            var result = MessageBoxResult.None;
            RunOnUiThread(() => result = MessageBox.Show(message, Properties.Resources.Attention, MessageBoxButton.OKCancel, MessageBoxImage.Warning));
            return result;
        }

        public static void RunOnUiThread(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }

        /// <summary>Used when the session is lost: the login window replaces every open window.</summary>
        public static void ShowLoginClosingAllWindows()
        {
            RunOnUiThread(() =>
            {
                var openWindows = Application.Current.Windows.Cast<Window>().ToList();
                new LoginWindow().Show();
                openWindows.ForEach(window => window.Close());
            });
        }
    }
}
