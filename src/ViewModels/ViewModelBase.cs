/*
 * Common base for the app's view models. It keeps the Prism navigation service from the
 * constructor for subclasses, and provides bindable Title and IconSource properties that notify
 * through SetProperty.
 */
using LiveCapture.Helpers;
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
        private string _title;
        public string Title
        {
            set { SetProperty(ref _title, value); }
        }
        private string iconSource;
        public string IconSource
        {
            set { SetProperty(ref iconSource, value); }
        }
        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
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
