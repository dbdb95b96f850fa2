/*
 * Drives the popup in which the user picks a working group. OnNavigatedTo resets the bindable
 * state, reads the caller's TaskCompletionSource and a mode from the navigation parameters, and
 * sets the texts, group list and visible options for that mode. A group choice completes the task,
 * broadcasts USER_GROUP_CHANGED over MessagingCenter and closes the popup. OnNavigatedTo must run
 * before a selection, because it is what sets the task and the mode.
 */
using LiveCapture.Constants;
using LiveCaptureCommons.Domain;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using static LiveCapture.Constants.Const;

namespace LiveCapture.ViewModels.Popups
{
    public partial class ChooseWorkingGroupPopupViewModel : ViewModelBase, INavigatedAware
    {
        private string titleText;

        public string TitleText
        {
            get => titleText;
            set { SetProperty(ref titleText, value); }
        }

        private string messageText;

        public string MessageText
        {
            get => messageText;
            set { SetProperty(ref messageText, value); }
        }

        private string secondMessageText;

        public string SecondMessageText
        {
            get => secondMessageText;
            set { SetProperty(ref secondMessageText, value); }
        }

        /// <summary>
        /// The colour of the second message. Only CHOOSE mode sets it, to red.
        /// </summary>
        private Color secondMessageTextColor;

        public Color SecondMessageTextColor
        {
            get => secondMessageTextColor;
            set { SetProperty(ref secondMessageTextColor, value); }
        }

        private List<UserGroup> userGroups;

        public List<UserGroup> UserGroups
        {
            get => userGroups;
            set { SetProperty(ref userGroups, value); }
        }

        private bool multiGroupSessionVisibile;

        public bool MultiGroupSessionVisibile
        {
            get => multiGroupSessionVisibile;
            set { SetProperty(ref multiGroupSessionVisibile, value); }
        }

        private bool cancelButtonIsVisible;

        public bool CancelButtonIsVisible
        {
            get => cancelButtonIsVisible;
            set { SetProperty(ref cancelButtonIsVisible, value); }
        }

        private bool importToAnotherGroupIsVisible;

        public bool ImportToAnotherGroupIsVisible
        {
            get => importToAnotherGroupIsVisible;
            set { SetProperty(ref importToAnotherGroupIsVisible, value); }
        }
        
        public DelegateCommand<UserGroup> SelectedGroupCommand { get; }

        public DelegateCommand SelectedNullGroup { get; }
        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Supplied by the caller in the navigation parameters. The caller awaits its Task to
        /// receive the chosen group.
        /// </summary>
        private TaskCompletionSource<UserGroup> mTaskCompletation;
        private ChooseWorkingGroupMode mChooseMode;

        public ChooseWorkingGroupPopupViewModel(INavigationService navigationService) : base(navigationService)
        {
            SelectedGroupCommand = new DelegateCommand<UserGroup>(OnSelectedGroup);
            SelectedNullGroup = new DelegateCommand(() => OnSelectedGroup(null));
            CancelCommand = new DelegateCommand(() =>
            {
                mTaskCompletation.TrySetResult(null);
                NavigationService.GoBackAsync();
            });
        }

        /// <summary>
        /// Sets the defaults that every mode starts from: an empty group list, the cancel button
        /// shown, the multigroup and import options hidden, and no second message.
        /// </summary>
        private void Init()
        {
            UserGroups = new List<UserGroup>();
            MultiGroupSessionVisibile = false;
            CancelButtonIsVisible = true;
            ImportToAnotherGroupIsVisible = false;
            SecondMessageText = "";
        }

        private void OnSelectedGroup(UserGroup userGroup)
        {
            // TrySetResult does not throw when the task is already complete. A second selection
            // therefore leaves the first result unchanged, but it still sends the message and
            // navigates back.
            mTaskCompletation.TrySetResult(userGroup);
            // SETTINGS and every other mode send the same message and go back.
            switch (mChooseMode)
            {
                case ChooseWorkingGroupMode.SETTINGS:
                    MessagingCenter.Send(this, Const.MessagingCenter.Keys.USER_GROUP_CHANGED, userGroup);
                    NavigationService.GoBackAsync();
                    break;
                default:
                    MessagingCenter.Send(this, Const.MessagingCenter.Keys.USER_GROUP_CHANGED, userGroup);
                    NavigationService.GoBackAsync();
                    break;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Init();
            // The as cast yields null when the parameter is not a TaskCompletionSource<UserGroup>.
            mTaskCompletation = parameters[PopupNavigationService.PARAMETER_TASK_COMPLETION] as TaskCompletionSource<UserGroup>;
            // The mode is required: this unboxing cast throws if the parameter is missing or of
            // another type, unlike the as casts used for the other parameters.
            mChooseMode = (ChooseWorkingGroupMode)parameters[Navigation.ChooseWorkingGroupPopup.PARAMETER_MODE];
            switch (mChooseMode)
            {
                // Used after login. The title includes the account's user name, and a red second
                // message warns that only measurements not yet aggregated are assigned to the
                // chosen group.
                case ChooseWorkingGroupMode.CHOOSE:
                    UserGroups = parameters[Navigation.ChooseWorkingGroupPopup.PARAMETER_USER_GROUPS] as List<UserGroup>;
                    TitleText = $"Sikeres bejelentkezés a {UserInfo.CreateAccountInfo.UserName} felhasználóként";
                    MessageText = Const.Texts.CHOOSE_WORKING_GROUP_MESSAGE;
                    SecondMessageTextColor = Color.Red;
                    SecondMessageText = "Figyelem! Csak a még nem összesített mérések kerülnek a kiválasztott munkacsoporthoz rendelésre.";
                    break;
                case ChooseWorkingGroupMode.SAVE:
                    TitleText = "Jóváhagyás";
                    MessageText = Const.Texts.CHOOSE_WORKING_GROUP_MESSAGE;
                    UserGroups = parameters[Navigation.ChooseWorkingGroupPopup.PARAMETER_USER_GROUPS] as List<UserGroup>;
                    CancelButtonIsVisible = true;
                    break;
                // The only mode that shows the multigroup session and import-to-another-group
                // options.
                case ChooseWorkingGroupMode.SAVE_MULTIGROUP:
                    TitleText = "Mentés másik munkacsoportba";
                    MessageText = Const.Texts.CHOOSE_MULTIGROUP_SAVE_WORKING_GROUP_MESSAGE;
                    UserGroups = parameters[Navigation.ChooseWorkingGroupPopup.PARAMETER_USER_GROUPS] as List<UserGroup>;
                    MultiGroupSessionVisibile = true;
                    ImportToAnotherGroupIsVisible = true;
                    break;
                case ChooseWorkingGroupMode.SETTINGS:
                    TitleText = "Munkacsoport";
                    MessageText = Const.Texts.CHOOSE_WORKING_GROUP_MESSAGE;
                    UserGroups = parameters[Navigation.ChooseWorkingGroupPopup.PARAMETER_USER_GROUPS] as List<UserGroup>;
                    break;
                // Any other mode keeps the Init defaults, including the empty group list.
                default:
                    break;
            }           
          
        }

    }
}
