using System.Collections.Generic;
using LiveCapture.Views;
using Prism.Commands;
using Prism.Navigation;
using static LiveCapture.Constants.Const;
using PopupParameters = LiveCapture.Constants.Navigation.ChooseWorkingGroupPopup;

namespace LiveCapture.ViewModels
{
    /// <summary>
    /// Where a signed-in user without an active working group lands: it asks with the working-group
    /// popup which of the user's groups to work in, keeps the choice and opens the main menu.
    /// </summary>
    public class UserGroupsViewModel : ViewModelBase, INavigatedAware
    {
        private readonly PopupNavigationService popupNavigationService;
        private bool choosing;
        private bool asked;

        public DelegateCommand ChooseWorkingGroupCommand { get; }

        public UserGroupsViewModel(INavigationService navigationService, PopupNavigationService popupNavigationService) : base(navigationService)
        {
            this.popupNavigationService = popupNavigationService;
            ChooseWorkingGroupCommand = new DelegateCommand(ChooseWorkingGroup);
        }

        private async void ChooseWorkingGroup()
        {
            if (choosing) return;
            choosing = true;
            try
            {
                var group = await popupNavigationService.ShowAsync<UserGroup>(nameof(ChooseWorkingGroupPopupPage), new NavigationParameters
                {
                    { PopupParameters.PARAMETER_MODE, ChooseWorkingGroupMode.CHOOSE },
                    { PopupParameters.PARAMETER_USER_GROUPS, new List<UserGroup>(connectionService.UserGroupService.GetLocal(settings.CurrentUsername)) }
                });
                if (group == null) return;
                settings.CurrentWorkingUserGroupId = group.Id;
                await NavigationService.NavigateAsync($"/{nameof(MainMasterPage)}");
            }
            finally
            {
                choosing = false;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>Asks once when the page opens; coming back from the popup does not ask again.</summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (asked) return;
            asked = true;
            ChooseWorkingGroup();
        }
    }
}
