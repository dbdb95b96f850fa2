/*
 * Base for view models that show an incrementally loaded list. It holds the Items collection and
 * the refreshing flag, both with change notification, and each subclass supplies its own load-more
 * and refresh commands.
 */
using LiveCapture.Utility;
using LiveCaptureCommons;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace LiveCapture.ViewModels
{
    public abstract class PagedListViewModel<T> : ViewModelBase
    {
       
        #region member variables

        private PagedObservableCollection<T> items;
        /// <summary>
        /// Public field; writing it directly skips SetProperty, so bindings only see changes made
        /// through IsRefreshing.
        /// </summary>
        public bool isRefreshing;
         
        #endregion

        #region properties

        public PagedObservableCollection<T> Items {get => items; set => SetProperty(ref items, value); }
        public bool IsRefreshing { get => isRefreshing; set => SetProperty(ref isRefreshing, value); }

        /// <summary>The page of the list last asked of the server, from 0.</summary>
        public int PageNumber { get; set; }


        #endregion

        #region commands

        /// <summary>
        /// Bound to the list's load-more trigger; the subclass decides how the next page is
        /// fetched.
        /// </summary>
        public abstract DelegateCommand LoadMoreItemsCommand { get; }

        public abstract DelegateCommand RefreshCommand { get; }
       

        #endregion 

        protected PagedListViewModel(INavigationService navigationService) : base(navigationService)
        {
            Items = new PagedObservableCollection<T>();
        }
    }
}
