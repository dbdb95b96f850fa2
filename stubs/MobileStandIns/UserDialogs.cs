// Stand-in for Acr.UserDialogs (not served here): alerts and confirmations go to the stand-in
// phone's list of shown alerts and take its next answer; the loading mask is a flag.
using System;
using System.Threading;
using System.Threading.Tasks;
using LiveCapture.StandIns;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        IDisposable Alert(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        public bool IsLoading { get; private set; }

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            PhonePlatform.Alerts.Add($"{title}: {message}");
            return Task.CompletedTask;
        }

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            PhonePlatform.Alerts.Add($"{title}: {message}");
            return new CancellationTokenSource();
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            PhonePlatform.Alerts.Add($"{title}: {message}");
            // Gives the next queued answer, or false when the queue is empty, instead of waiting
            // for the user's choice as Acr.UserDialogs does.
            return Task.FromResult(PhonePlatform.Answers.Count > 0 && PhonePlatform.Answers.Dequeue());
        }

        public void ShowLoading(string title = null) => IsLoading = true;
        public void HideLoading() => IsLoading = false;
    }
}
