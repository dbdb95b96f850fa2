/*
 * A NavigationPage whose Prism INavigationPageOptions reports ClearNavigationStackOnNavigation as
 * false, so navigating keeps the pages already on the stack.
 */
using Prism.Navigation;
using Xamarin.Forms;

namespace LiveCapture.Views
{
    public class MasterDetailNavigationPage : NavigationPage, INavigationPageOptions
    {
        public bool ClearNavigationStackOnNavigation { get; }

        public MasterDetailNavigationPage()
        {
            ClearNavigationStackOnNavigation = false;
        }
    }
}
