/*
 * Common base for the app's view models. It keeps the Prism navigation service from the
 * constructor for subclasses, and provides bindable Title and IconSource properties that notify
 * through SetProperty.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using LiveCapture.Helpers;
using LiveCapture.Services;
using LiveCaptureCommons.Services;
using Prism.Mvvm;
using Prism.Navigation;

namespace LiveCapture.ViewModels
{
    public abstract class ViewModelBase : BindableBase, IDestructible
    {
        private INavigationService _navigationService;
        protected INavigationService NavigationService
        {
            get { return _navigationService; }
            private set { _navigationService = value; }
        }
        protected INavigationService navigationService => NavigationService;

        // The app's shared services, as the subclasses name them.
        protected UserSettings settings => Resolve<UserSettings>();
        protected ConnectionService connectionService => Resolve<ConnectionService>();
        protected IUserDialogs userDialogs => UserDialogs.Instance;
        protected DialogService dialogService => Resolve<DialogService>();
        protected readonly NLog.ILogger logger = NLog.LogManager.GetCurrentClassLogger();

        private bool progress;
        public bool Progress
        {
            get => progress;
            set => SetProperty(ref progress, value);
        }
        private string _title;
        public string Title
        {
            get => _title;
            set { SetProperty(ref _title, value); }
        }
        private string iconSource;
        public string IconSource
        {
            get => iconSource;
            set { SetProperty(ref iconSource, value); }
        }
        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        private static T Resolve<T>() => App.UnityContainer.Resolve<T>();

        /// <summary>Runs the action and logs what it throws, so a command's failure does not end the app.</summary>
        protected async void InvokeSafely(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Prism calls this through IDestructible when the page is torn down. It does nothing here,
        /// and subclasses override it to release their resources.
        /// </summary>
        public virtual void Destroy()
        {

        }
    }
}
