/*
 * Holds compile-time key strings, numeric option lists and two enums. All members are static, so
 * any page or view model can read them without creating an instance.
 */
using System.Collections.Generic;

namespace LiveCapture
{
    public static class Const
    {
        // Navigation
        public const string NavMeasurementId = "measurementId";
        /// <summary>
        /// Each value is the key text itself, so two pages exchange a value only when both use the
        /// same string. As const fields, these strings are copied into every assembly that
        /// references them at build time, so a changed value takes effect there only after a
        /// rebuild.
        /// </summary>
        public const string NavMeasurement = "measurement";
        public const string NavEcgData = "ecgData";
        public const string NavMeasurementCategory = "measurementCategory";
        public const string NavMeasurementCategoryLoadLast = "measurementCategoryLoadLast";
        public const string NavArePatientMeasurements = "arePatientMeasurements";
        public const string NavFirstName = "fistName";
        public const string NavLastName = "lastName";
        public const string NavTaxCode = "taxCode";
        public const string NavSelectedState = "selectedState";
        public const string NavSelectedCity = "selectedCity";
        public const string NavSelectedCityType = "selectedCityType";
        public const string NavMeasurementFromDate = "measurementFromDate";
        public const string NavMeasurementToDate = "measurementToDate";
        public const string NavTitle = "title";
        public const string NavPushPatientHomeBefeoreNavigateToMeasurementPage = "PushPatientHomeBefeoreNavigateToMeasurementPage";
        public const string NavNextPageAfterGroupChoice = "nextPageAfterGroupChoice";
        public const string NavSelectWorkingGroupTaskCompletation = "selectWorkingGroupTaskCompletation";
        public const string NavGroupsToChoose = "groupsToChoose";
        public const string NavChooseWorkingGroupMessage = "chooseWorkingGroupMessage";
        public const string NavChooseAtPatientSelectionButtonIsVible = "chooseAtPatientSelectionButtonIsVible";
        public const string NavChooseWorkingGroupMode = "chooseWorkingGroupMode";
        public const string NavChooseWorkingGroupCommonGroups = "chooseWorkingGroupCommonGroups";
        public const string NavChangeEcgSettingsTaskCompletation = "changeEcgSettingsTaskCompletation";
        public const string NavEcgSettings = "ecgSettings";
        public const string NavBluetoothDevices = "bluetoothDevices";
        public const string NavBluetoothDevicesTaskCompletation = "bluetoothDevicesTaskCompletation";
        public const string NavBluetoothSoldadexDevice = "bluetoothSoldadexDevice";
        public const string NavBluetoothSoldadexDeviceType = "bluetoothSoldadexDeviceType";
        public const string NavPatient = "navPatient";

        /// <summary>
        /// Six ascending values from 50 to 10000. Unlike the lists below, this is a public field
        /// rather than a getter-only property, so the whole list can be replaced as well as edited.
        /// </summary>
        public static List<double> EcgLineFilterValues =
            new List<double>()
                { 50, 250, 1000, 1500, 2000, 10000 };

        /// <summary>
        /// Getter-only with an initializer, so the same list instance lasts for the app's lifetime,
        /// though callers can still add or remove items.
        /// </summary>
        public static List<double> EcgMmSecValues { get; } =
            new List<double>()
            {
            };

        public static List<double> EcgMmMvValues { get; } =
            new List<double>()
            {
            };

        /// <summary>
        /// Six ascending values from 1000 to 20000. It shares 1000, 1500, 2000 and 10000 with
        /// EcgLineFilterValues.
        /// </summary>
        public static List<double> EcgFilterValues { get; } =
            new List<double>()
                { 1000, 1500, 2000, 7500, 10000, 20000 };

        /// <summary>
        /// Members take implicit values from 0 in declaration order (Pdf 0, Scp 1), so reordering
        /// them changes any integer that is stored or compared.
        /// </summary>
        public enum ExportFormat
        {
            Pdf,
            Scp
        }

        /// <summary>
        /// Implicit values are Normal 0, Import 1, CommonUsersGroups 2 and Login 3. Inserting a
        /// member before Login would renumber it.
        /// </summary>
        public enum ChooseWorkingGroupMode
        {
            Normal,
            Import,
            CommonUsersGroups,
            Login
        }

        public static class Texts
        {
            public const string CHOOSE_WORKING_GROUP_MESSAGE = "Válassza ki a munkacsoportot.";
            public const string CHOOSE_MULTIGROUP_SAVE_WORKING_GROUP_MESSAGE = "Válassza ki, melyik munkacsoportba mentse a mérést.";
        }

        public static class MessagingCenter
        {
            public static class Keys
            {
                public const string USER_GROUP_CHANGED = "USER_GROUP_CHANGED";
            }
        }
    }
}
