namespace LiveCapture.ViewModels
{
    public static class Constants
    {
        public const string AlertOK = "OK";
    }
}

namespace LiveCapture.Constants
{
    /// <summary>What the working-group popup is opened for.</summary>
    public static class Const
    {
        public enum ChooseWorkingGroupMode
        {
            CHOOSE,
            SAVE,
            SAVE_MULTIGROUP,
            SETTINGS
        }
    }

    public static class Navigation
    {
        public static class ChooseWorkingGroupPopup
        {
            public const string PARAMETER_MODE = LiveCapture.Const.NavChooseWorkingGroupMode;
            public const string PARAMETER_USER_GROUPS = LiveCapture.Const.NavGroupsToChoose;
        }
    }
}
