using System.Threading.Tasks;
using Prism.Navigation;

namespace LiveCapture
{
    /// <summary>
    /// Opens a popup and waits for its answer: the popup completes the task it receives under
    /// PARAMETER_TASK_COMPLETION and closes itself.
    /// </summary>
    public class PopupNavigationService
    {
        public const string PARAMETER_TASK_COMPLETION = "taskCompletion";

        private readonly INavigationService navigationService;

        public PopupNavigationService(INavigationService navigationService)
        {
            this.navigationService = navigationService;
        }

        public async Task<T> ShowAsync<T>(string popupName, INavigationParameters parameters)
        {
            var answer = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            parameters.Add(PARAMETER_TASK_COMPLETION, answer);
            var shown = await navigationService.NavigateAsync(popupName, parameters);
            if (!shown.Success) throw shown.Exception;
            return await answer.Task;
        }
    }
}
