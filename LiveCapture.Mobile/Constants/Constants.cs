/*
 * Defines the names the view models use as navigation parameter keys, the modes of the
 * working-group popup and the parameter keys of two popups.
 */
namespace LiveCapture.ViewModels
{
    public static class Constants
    {
        public const string AlertOK = "OK";
        public const string ArePatientMeasurementNavigationParameter = "ArePatientMeasurement";
        public const string LoadLastReadingNavigationParameter = "LoadLastReading";
        public const string ConnectDeviceNavigationParameter = "ConnectDevice";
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
        public static class EcgSettingsPopup
        {
            /// <summary>
            /// This key is aliased to PopupNavigationService's key, so the popup finds its
            /// completion source under the same name ShowAsync stores it.
            /// </summary>
            public const string PARAMETER_TASK_COMPLETION = PopupNavigationService.PARAMETER_TASK_COMPLETION;
            public const string PARAMETER_MM_SEC = "mmSec";
            public const string PARAMETER_MM_MV = "mmMv";
            public const string PARAMETER_FILTER = "filter";
            public const string PARAMETER_LINE_FILTER = "lineFilter";
        }

        public static class ChooseWorkingGroupPopup
        {
            /// <summary>
            /// The full name refers to LiveCapture.Const, not to the Const class declared in this
            /// namespace.
            /// </summary>
            public const string PARAMETER_MODE = LiveCapture.Const.NavChooseWorkingGroupMode;
            public const string PARAMETER_USER_GROUPS = LiveCapture.Const.NavGroupsToChoose;
        }
    }
}
