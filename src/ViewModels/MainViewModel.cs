/*
 * Checks the user's working group each time the main page appears. If the local store has no
 * active group matching the saved id and the current username, it pushes UserGroupsPage. When such
 * a group exists, it leaves the page as it is.
 */
using LiveCapture.Utility;
using LiveCapture.Views;
using LiveCaptureCommons.Domain;
using Prism.AppModel;
using Prism.Navigation;
using System;

namespace LiveCapture.ViewModels {
    public class MainViewModel : ViewModelBase, IPageLifecycleAware {

        public MainViewModel(INavigationService navigationService) : base(navigationService) {
        }

        private async void CheckWorkingGroup() {
            var workingGroup = await connectionService.UserGroupService.GetLocalFirstAsync(x => x.Id == settings.CurrentWorkingUserGroupId &&
                                                                                                    x.UserId == settings.CurrentUsername &&
                                                                                                    x.IsActive == true);
            if (workingGroup != null) {

            } else {
                // Any exception from the navigation result is handled rather than left on the
                // result.
                var arg = await NavigationService.NavigateAsync(nameof(UserGroupsPage));
                arg.Exception?.Handle();
            }
        }

        public async void OnAppearing() {
            CheckWorkingGroup();
        }
        public void OnDisappearing() {
        }
    }
}
