using System.Threading.Tasks;
using Acr.UserDialogs;

namespace LiveCapture.Services
{
    /// <summary>Alerts for the view models: with a cancel text the alert asks and returns the answer.</summary>
    public class DialogService
    {
        public Task AlertAsync(string message, string title, string okText)
        {
            return UserDialogs.Instance.AlertAsync(message, title, okText);
        }

        public Task<bool> AlertAsync(string message, string title, string okText, string cancelText)
        {
            return UserDialogs.Instance.ConfirmAsync(message, title, okText, cancelText);
        }
    }
}
