namespace LiveCapture.Resx {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LiveCapture.Resx.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            set {
                resourceCulture = value;
            }
        }
        
        public static string SelectedLanguage {
            get {
                return ResourceManager.GetString("SelectedLanguage", resourceCulture);
            }
        }
        
        public static string RestartApp {
            get {
                return ResourceManager.GetString("RestartApp", resourceCulture);
            }
        }
        
        public static string GalmetixWebSite {
            get {
                return ResourceManager.GetString("GalmetixWebSite", resourceCulture);
            }
        }
        
        public static string ABPM {
            get {
                return ResourceManager.GetString("ABPM", resourceCulture);
            }
        }
        
        public static string AbpmAutoMode {
            get {
                return ResourceManager.GetString("AbpmAutoMode", resourceCulture);
            }
        }
        
        public static string AbpmAutoModeNotes {
            get {
                return ResourceManager.GetString("AbpmAutoModeNotes", resourceCulture);
            }
        }
        
        public static string AbpmDifferentPatient {
            get {
                return ResourceManager.GetString("AbpmDifferentPatient", resourceCulture);
            }
        }
        
        public static string AbpmDownloadingData {
            get {
                return ResourceManager.GetString("AbpmDownloadingData", resourceCulture);
            }
        }
        
        public static string AbpmFixedMode {
            get {
                return ResourceManager.GetString("AbpmFixedMode", resourceCulture);
            }
        }
        
        public static string AbpmFixedModeNotes {
            get {
                return ResourceManager.GetString("AbpmFixedModeNotes", resourceCulture);
            }
        }
        
        public static string AbpmHolterDownloadDataCompleted {
            get {
                return ResourceManager.GetString("AbpmHolterDownloadDataCompleted", resourceCulture);
            }
        }
        
        public static string AbpmHolterProgrammingDone {
            get {
                return ResourceManager.GetString("AbpmHolterProgrammingDone", resourceCulture);
            }
        }
        
        public static string AbpmInitializeError {
            get {
                return ResourceManager.GetString("AbpmInitializeError", resourceCulture);
            }
        }
        
        public static string AbpmInsertWakeupTime {
            get {
                return ResourceManager.GetString("AbpmInsertWakeupTime", resourceCulture);
            }
        }
        
        public static string AbpmNoResultAvailable {
            get {
                return ResourceManager.GetString("AbpmNoResultAvailable", resourceCulture);
            }
        }
        
        public static string AbpmNotShowResults {
            get {
                return ResourceManager.GetString("AbpmNotShowResults", resourceCulture);
            }
        }
        
        public static string AbpmNumberOfRecord {
            get {
                return ResourceManager.GetString("AbpmNumberOfRecord", resourceCulture);
            }
        }
        
        public static string AbpmPreviousNotSaved {
            get {
                return ResourceManager.GetString("AbpmPreviousNotSaved", resourceCulture);
            }
        }
        
        public static string AbpmSaveDifferentPatient {
            get {
                return ResourceManager.GetString("AbpmSaveDifferentPatient", resourceCulture);
            }
        }
        
        public static string AbpmShowDataInWebPlatform {
            get {
                return ResourceManager.GetString("AbpmShowDataInWebPlatform", resourceCulture);
            }
        }
        
        public static string AbpmSilentMode {
            get {
                return ResourceManager.GetString("AbpmSilentMode", resourceCulture);
            }
        }
        
        public static string AbpmSleepMode {
            get {
                return ResourceManager.GetString("AbpmSleepMode", resourceCulture);
            }
        }
        
        public static string AbpmSleepModeNotes {
            get {
                return ResourceManager.GetString("AbpmSleepModeNotes", resourceCulture);
            }
        }
        
        public static string Acquired {
            get {
                return ResourceManager.GetString("Acquired", resourceCulture);
            }
        }
        
        public static string AcquisitionCompleted {
            get {
                return ResourceManager.GetString("AcquisitionCompleted", resourceCulture);
            }
        }
        
        public static string ActiveMeasurements {
            get {
                return ResourceManager.GetString("ActiveMeasurements", resourceCulture);
            }
        }
        
        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        public static string AddDevice {
            get {
                return ResourceManager.GetString("AddDevice", resourceCulture);
            }
        }
        
        public static string AddSoldadexDeviceNotes {
            get {
                return ResourceManager.GetString("AddSoldadexDeviceNotes", resourceCulture);
            }
        }
        
        public static string AddMeasure {
            get {
                return ResourceManager.GetString("AddMeasure", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string AddValue {
            get {
                return ResourceManager.GetString("AddValue", resourceCulture);
            }
        }
        
        public static string Adult {
            get {
                return ResourceManager.GetString("Adult", resourceCulture);
            }
        }
        
        public static string AdvancedSettings {
            get {
                return ResourceManager.GetString("AdvancedSettings", resourceCulture);
            }
        }
        
        public static string AllMandatoryFieldsError {
            get {
                return ResourceManager.GetString("AllMandatoryFieldsError", resourceCulture);
            }
        }
        
        public static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        public static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        
        public static string Beginning {
            get {
                return ResourceManager.GetString("Beginning", resourceCulture);
            }
        }
        
        public static string LorverelWebSite {
            get {
                return ResourceManager.GetString("LorverelWebSite", resourceCulture);
            }
        }
        
        public static string BirthDate {
            get {
                return ResourceManager.GetString("BirthDate", resourceCulture);
            }
        }
        
        public static string BirthPlace {
            get {
                return ResourceManager.GetString("BirthPlace", resourceCulture);
            }
        }
        
        public static string BirthState {
            get {
                return ResourceManager.GetString("BirthState", resourceCulture);
            }
        }
        
        public static string BloodPressureMonitor {
            get {
                return ResourceManager.GetString("BloodPressureMonitor", resourceCulture);
            }
        }
        
        public static string BLPR {
            get {
                return ResourceManager.GetString("BLPR", resourceCulture);
            }
        }
        
        public static string Bluetooth {
            get {
                return ResourceManager.GetString("Bluetooth", resourceCulture);
            }
        }
        
        public static string bluetooth_blpr_text_1 {
            get {
                return ResourceManager.GetString("bluetooth_blpr_text_1", resourceCulture);
            }
        }
        
        public static string bluetooth_blpr_text_2 {
            get {
                return ResourceManager.GetString("bluetooth_blpr_text_2", resourceCulture);
            }
        }
        
        public static string bluetooth_glcs_text_1 {
            get {
                return ResourceManager.GetString("bluetooth_glcs_text_1", resourceCulture);
            }
        }
        
        public static string bluetooth_glcs_text_2 {
            get {
                return ResourceManager.GetString("bluetooth_glcs_text_2", resourceCulture);
            }
        }
        
        public static string bluetooth_spo2_text_1 {
            get {
                return ResourceManager.GetString("bluetooth_spo2_text_1", resourceCulture);
            }
        }
        
        public static string bluetooth_spo2_text_2 {
            get {
                return ResourceManager.GetString("bluetooth_spo2_text_2", resourceCulture);
            }
        }
        
        public static string bluetooth_temp_text_1 {
            get {
                return ResourceManager.GetString("bluetooth_temp_text_1", resourceCulture);
            }
        }
        
        public static string bluetooth_temp_text_2 {
            get {
                return ResourceManager.GetString("bluetooth_temp_text_2", resourceCulture);
            }
        }
        
        public static string bluetooth_wght_text_1 {
            get {
                return ResourceManager.GetString("bluetooth_wght_text_1", resourceCulture);
            }
        }
        
        public static string bluetooth_wght_text_2 {
            get {
                return ResourceManager.GetString("bluetooth_wght_text_2", resourceCulture);
            }
        }
        
        public static string BluetoothDeviceScanningInProgress {
            get {
                return ResourceManager.GetString("BluetoothDeviceScanningInProgress", resourceCulture);
            }
        }
        
        public static string BluetoothDeviceScanningTimeOut {
            get {
                return ResourceManager.GetString("BluetoothDeviceScanningTimeOut", resourceCulture);
            }
        }
        
        public static string BluetoothInvalidData {
            get {
                return ResourceManager.GetString("BluetoothInvalidData", resourceCulture);
            }
        }
        
        public static string BluetoothIsOff {
            get {
                return ResourceManager.GetString("BluetoothIsOff", resourceCulture);
            }
        }
        
        public static string BluetoothNotSupported {
            get {
                return ResourceManager.GetString("BluetoothNotSupported", resourceCulture);
            }
        }
        
        public static string Bpm {
            get {
                return ResourceManager.GetString("Bpm", resourceCulture);
            }
        }
        
        public static string BpPumpAgain {
            get {
                return ResourceManager.GetString("BpPumpAgain", resourceCulture);
            }
        }
        
        public static string BpRemainStill {
            get {
                return ResourceManager.GetString("BpRemainStill", resourceCulture);
            }
        }
        
        public static string BpStopPumping {
            get {
                return ResourceManager.GetString("BpStopPumping", resourceCulture);
            }
        }
        
        public static string BtManualParingNeeded {
            get {
                return ResourceManager.GetString("BtManualParingNeeded", resourceCulture);
            }
        }
        
        public static string BtNoDevicesFound {
            get {
                return ResourceManager.GetString("BtNoDevicesFound", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordError {
            get {
                return ResourceManager.GetString("ChangePasswordError", resourceCulture);
            }
        }
        
        public static string ChangePasswordSuccessfull {
            get {
                return ResourceManager.GetString("ChangePasswordSuccessfull", resourceCulture);
            }
        }
        
        public static string ChangePatient {
            get {
                return ResourceManager.GetString("ChangePatient", resourceCulture);
            }
        }
        
        public static string ChangeWorkingGroup {
            get {
                return ResourceManager.GetString("ChangeWorkingGroup", resourceCulture);
            }
        }
        
        public static string Child {
            get {
                return ResourceManager.GetString("Child", resourceCulture);
            }
        }
        
        public static string ChooseEcgExportFormat {
            get {
                return ResourceManager.GetString("ChooseEcgExportFormat", resourceCulture);
            }
        }
        
        public static string City {
            get {
                return ResourceManager.GetString("City", resourceCulture);
            }
        }
        
        public static string CitySelection {
            get {
                return ResourceManager.GetString("CitySelection", resourceCulture);
            }
        }
        
        public static string ClinicalNotes {
            get {
                return ResourceManager.GetString("ClinicalNotes", resourceCulture);
            }
        }
        
        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        public static string CompileMandatoryFileds {
            get {
                return ResourceManager.GetString("CompileMandatoryFileds", resourceCulture);
            }
        }
        
        public static string Configure {
            get {
                return ResourceManager.GetString("Configure", resourceCulture);
            }
        }
        
        public static string ConfirmNewPassword {
            get {
                return ResourceManager.GetString("ConfirmNewPassword", resourceCulture);
            }
        }
        
        public static string ConnectingBluetoothDevice {
            get {
                return ResourceManager.GetString("ConnectingBluetoothDevice", resourceCulture);
            }
        }
        
        public static string ConnectingEcgDevice {
            get {
                return ResourceManager.GetString("ConnectingEcgDevice", resourceCulture);
            }
        }
        
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        public static string Current {
            get {
                return ResourceManager.GetString("Current", resourceCulture);
            }
        }
        
        public static string CurrentEcgNotSaved {
            get {
                return ResourceManager.GetString("CurrentEcgNotSaved", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        public static string DayInterval {
            get {
                return ResourceManager.GetString("DayInterval", resourceCulture);
            }
        }
        
        public static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        public static string DeviceNotFound {
            get {
                return ResourceManager.GetString("DeviceNotFound", resourceCulture);
            }
        }
        
        public static string Devices {
            get {
                return ResourceManager.GetString("Devices", resourceCulture);
            }
        }
        
        public static string DevicesFound {
            get {
                return ResourceManager.GetString("DevicesFound", resourceCulture);
            }
        }
        
        public static string DiscoveringEcgDevice {
            get {
                return ResourceManager.GetString("DiscoveringEcgDevice", resourceCulture);
            }
        }
        
        public static string Doctor {
            get {
                return ResourceManager.GetString("Doctor", resourceCulture);
            }
        }
        
        public static string DoctorPhoneNumber {
            get {
                return ResourceManager.GetString("DoctorPhoneNumber", resourceCulture);
            }
        }
        
        public static string DomicileAddress {
            get {
                return ResourceManager.GetString("DomicileAddress", resourceCulture);
            }
        }
        
        public static string DomicileCity {
            get {
                return ResourceManager.GetString("DomicileCity", resourceCulture);
            }
        }
        
        public static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        public static string DownloadCompleted {
            get {
                return ResourceManager.GetString("DownloadCompleted", resourceCulture);
            }
        }
        
        public static string DownloadMedicalReport {
            get {
                return ResourceManager.GetString("DownloadMedicalReport", resourceCulture);
            }
        }
        
        public static string DownloadMedicalReportInProgress {
            get {
                return ResourceManager.GetString("DownloadMedicalReportInProgress", resourceCulture);
            }
        }
        
        public static string ECG {
            get {
                return ResourceManager.GetString("ECG", resourceCulture);
            }
        }
        
        public static string EcgAcquiringData {
            get {
                return ResourceManager.GetString("EcgAcquiringData", resourceCulture);
            }
        }
        
        public static string EcgAlreadySavedError {
            get {
                return ResourceManager.GetString("EcgAlreadySavedError", resourceCulture);
            }
        }
        
        public static string EcgHolterRecordingNotStarted {
            get {
                return ResourceManager.GetString("EcgHolterRecordingNotStarted", resourceCulture);
            }
        }
        
        public static string EcgHolterRecordingStartedSuccessful {
            get {
                return ResourceManager.GetString("EcgHolterRecordingStartedSuccessful", resourceCulture);
            }
        }
        
        public static string EcgInstruction1 {
            get {
                return ResourceManager.GetString("EcgInstruction1", resourceCulture);
            }
        }
        
        public static string EcgInstruction2 {
            get {
                return ResourceManager.GetString("EcgInstruction2", resourceCulture);
            }
        }
        
        public static string EcgInstruction3 {
            get {
                return ResourceManager.GetString("EcgInstruction3", resourceCulture);
            }
        }
        
        public static string EcgInstruction4 {
            get {
                return ResourceManager.GetString("EcgInstruction4", resourceCulture);
            }
        }
        
        public static string EcgInstruction5 {
            get {
                return ResourceManager.GetString("EcgInstruction5", resourceCulture);
            }
        }
        
        public static string EcgInstruction6 {
            get {
                return ResourceManager.GetString("EcgInstruction6", resourceCulture);
            }
        }
        
        public static string EcgInstruction7 {
            get {
                return ResourceManager.GetString("EcgInstruction7", resourceCulture);
            }
        }
        
        public static string EcgLiveCapture {
            get {
                return ResourceManager.GetString("EcgLiveCapture", resourceCulture);
            }
        }
        
        public static string EcgSavedLocally {
            get {
                return ResourceManager.GetString("EcgSavedLocally", resourceCulture);
            }
        }
        
        public static string EcgType {
            get {
                return ResourceManager.GetString("EcgType", resourceCulture);
            }
        }
        
        public static string EcgUploadSuccess {
            get {
                return ResourceManager.GetString("EcgUploadSuccess", resourceCulture);
            }
        }
        
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string End {
            get {
                return ResourceManager.GetString("End", resourceCulture);
            }
        }
        
        public static string English {
            get {
                return ResourceManager.GetString("English", resourceCulture);
            }
        }
        
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        public static string ErrorCannotSaveMeasurement {
            get {
                return ResourceManager.GetString("ErrorCannotSaveMeasurement", resourceCulture);
            }
        }
        
        public static string ErrorCannotSaveOutOfRange {
            get {
                return ResourceManager.GetString("ErrorCannotSaveOutOfRange", resourceCulture);
            }
        }
        
        public static string ErrorDuringDeviceConnection {
            get {
                return ResourceManager.GetString("ErrorDuringDeviceConnection", resourceCulture);
            }
        }
        
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        public static string ExportCompleted {
            get {
                return ResourceManager.GetString("ExportCompleted", resourceCulture);
            }
        }
        
        public static string FeatureIsNotCurrentlyAvailable {
            get {
                return ResourceManager.GetString("FeatureIsNotCurrentlyAvailable", resourceCulture);
            }
        }
        
        public static string Female {
            get {
                return ResourceManager.GetString("Female", resourceCulture);
            }
        }
        
        public static string Filter {
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }
        
        public static string FilterWithUnit {
            get {
                return ResourceManager.GetString("FilterWithUnit", resourceCulture);
            }
        }
        
        public static string FindOutMore {
            get {
                return ResourceManager.GetString("FindOutMore", resourceCulture);
            }
        }
        
        public static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }
        
        public static string FurtherClinicalIndications {
            get {
                return ResourceManager.GetString("FurtherClinicalIndications", resourceCulture);
            }
        }
        
        public static string Generals {
            get {
                return ResourceManager.GetString("Generals", resourceCulture);
            }
        }
        
        public static string GenericError {
            get {
                return ResourceManager.GetString("GenericError", resourceCulture);
            }
        }
        
        public static string SoldadexAttemptedToConnectDevice {
            get {
                return ResourceManager.GetString("SoldadexAttemptedToConnectDevice", resourceCulture);
            }
        }
        
        public static string SoldadexConnectToLastUsedDevice {
            get {
                return ResourceManager.GetString("SoldadexConnectToLastUsedDevice", resourceCulture);
            }
        }
        
        public static string SoldadexDevicePairedSuccessful {
            get {
                return ResourceManager.GetString("SoldadexDevicePairedSuccessful", resourceCulture);
            }
        }
        
        public static string GLCS {
            get {
                return ResourceManager.GetString("GLCS", resourceCulture);
            }
        }
        
        public static string GlucoseAndCholesterol {
            get {
                return ResourceManager.GetString("GlucoseAndCholesterol", resourceCulture);
            }
        }
        
        public static string GlucoseAndCholesterolMgDl {
            get {
                return ResourceManager.GetString("GlucoseAndCholesterolMgDl", resourceCulture);
            }
        }
        
        public static string GlucoseAndCholesterolMmolL {
            get {
                return ResourceManager.GetString("GlucoseAndCholesterolMmolL", resourceCulture);
            }
        }
        
        public static string Height {
            get {
                return ResourceManager.GetString("Height", resourceCulture);
            }
        }
        
        public static string HGHT {
            get {
                return ResourceManager.GetString("HGHT", resourceCulture);
            }
        }
        
        public static string History {
            get {
                return ResourceManager.GetString("History", resourceCulture);
            }
        }
        
        public static string HLT {
            get {
                return ResourceManager.GetString("HLT", resourceCulture);
            }
        }
        
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        public static string ImpedanceMeterScale {
            get {
                return ResourceManager.GetString("ImpedanceMeterScale", resourceCulture);
            }
        }
        
        public static string ImportPatientToAnotherGroup {
            get {
                return ResourceManager.GetString("ImportPatientToAnotherGroup", resourceCulture);
            }
        }
        
        public static string Informations {
            get {
                return ResourceManager.GetString("Informations", resourceCulture);
            }
        }
        
        public static string InternetUnavailable {
            get {
                return ResourceManager.GetString("InternetUnavailable", resourceCulture);
            }
        }
        
        public static string Interval {
            get {
                return ResourceManager.GetString("Interval", resourceCulture);
            }
        }
        
        public static string Italian {
            get {
                return ResourceManager.GetString("Italian", resourceCulture);
            }
        }
        
        public static string KeepMeLoggedIn {
            get {
                return ResourceManager.GetString("KeepMeLoggedIn", resourceCulture);
            }
        }
        
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        public static string LastMeasure {
            get {
                return ResourceManager.GetString("LastMeasure", resourceCulture);
            }
        }
        
        public static string LastMeasurements {
            get {
                return ResourceManager.GetString("LastMeasurements", resourceCulture);
            }
        }
        
        public static string LastMedicalReport {
            get {
                return ResourceManager.GetString("LastMedicalReport", resourceCulture);
            }
        }
        
        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }
        
        public static string LeaveFeedback {
            get {
                return ResourceManager.GetString("LeaveFeedback", resourceCulture);
            }
        }
        
        public static string LineFilter {
            get {
                return ResourceManager.GetString("LineFilter", resourceCulture);
            }
        }
        
        public static string LineFilterWithUnit {
            get {
                return ResourceManager.GetString("LineFilterWithUnit", resourceCulture);
            }
        }
        
        public static string LiveCaptureWebSite {
            get {
                return ResourceManager.GetString("LiveCaptureWebSite", resourceCulture);
            }
        }
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        public static string LoginChooseWorkingGroupMessage {
            get {
                return ResourceManager.GetString("LoginChooseWorkingGroupMessage", resourceCulture);
            }
        }
        
        public static string LoginChooseWorkingGroupSecondMessage {
            get {
                return ResourceManager.GetString("LoginChooseWorkingGroupSecondMessage", resourceCulture);
            }
        }
        
        public static string LoginPage {
            get {
                return ResourceManager.GetString("LoginPage", resourceCulture);
            }
        }
        
        public static string LoginWrongCredentials {
            get {
                return ResourceManager.GetString("LoginWrongCredentials", resourceCulture);
            }
        }
        
        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        public static string Male {
            get {
                return ResourceManager.GetString("Male", resourceCulture);
            }
        }
        
        public static string MandatoryField {
            get {
                return ResourceManager.GetString("MandatoryField", resourceCulture);
            }
        }
        
        public static string MandatoryFields {
            get {
                return ResourceManager.GetString("MandatoryFields", resourceCulture);
            }
        }
        
        public static string MeasurementAllMandatoryFieldsError {
            get {
                return ResourceManager.GetString("MeasurementAllMandatoryFieldsError", resourceCulture);
            }
        }
        
        public static string MeasurementInProgress {
            get {
                return ResourceManager.GetString("MeasurementInProgress", resourceCulture);
            }
        }
        
        public static string MeasurementNeedOneFieldError {
            get {
                return ResourceManager.GetString("MeasurementNeedOneFieldError", resourceCulture);
            }
        }
        
        public static string MeasurementOneMandatoryFieldError {
            get {
                return ResourceManager.GetString("MeasurementOneMandatoryFieldError", resourceCulture);
            }
        }
        
        public static string Measurements {
            get {
                return ResourceManager.GetString("Measurements", resourceCulture);
            }
        }
        
        public static string MeasurementSaveCompleted {
            get {
                return ResourceManager.GetString("MeasurementSaveCompleted", resourceCulture);
            }
        }
        
        public static string MeasurementValueAboveLimit {
            get {
                return ResourceManager.GetString("MeasurementValueAboveLimit", resourceCulture);
            }
        }
        
        public static string MeasurementValueBelowLimit {
            get {
                return ResourceManager.GetString("MeasurementValueBelowLimit", resourceCulture);
            }
        }
        
        public static string MeasurementValueInvalid {
            get {
                return ResourceManager.GetString("MeasurementValueInvalid", resourceCulture);
            }
        }
        
        public static string MedicalReport {
            get {
                return ResourceManager.GetString("MedicalReport", resourceCulture);
            }
        }
        
        public static string MedicalReports {
            get {
                return ResourceManager.GetString("MedicalReports", resourceCulture);
            }
        }
        
        public static string Modality {
            get {
                return ResourceManager.GetString("Modality", resourceCulture);
            }
        }
        
        public static string MultigroupSession {
            get {
                return ResourceManager.GetString("MultigroupSession", resourceCulture);
            }
        }
        
        public static string MultigroupWorkingSession {
            get {
                return ResourceManager.GetString("MultigroupWorkingSession", resourceCulture);
            }
        }
        
        public static string Neonate {
            get {
                return ResourceManager.GetString("Neonate", resourceCulture);
            }
        }
        
        public static string NewAppVersionAvailableOnStore {
            get {
                return ResourceManager.GetString("NewAppVersionAvailableOnStore", resourceCulture);
            }
        }
        
        public static string NewPassword {
            get {
                return ResourceManager.GetString("NewPassword", resourceCulture);
            }
        }
        
        public static string NewPasswordEqualsNew {
            get {
                return ResourceManager.GetString("NewPasswordEqualsNew", resourceCulture);
            }
        }
        
        public static string Night {
            get {
                return ResourceManager.GetString("Night", resourceCulture);
            }
        }
        
        public static string NightInterval {
            get {
                return ResourceManager.GetString("NightInterval", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NoDataAvailable {
            get {
                return ResourceManager.GetString("NoDataAvailable", resourceCulture);
            }
        }
        
        public static string Of {
            get {
                return ResourceManager.GetString("Of", resourceCulture);
            }
        }
        
        public static string Off {
            get {
                return ResourceManager.GetString("Off", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string OldPassword {
            get {
                return ResourceManager.GetString("OldPassword", resourceCulture);
            }
        }
        
        public static string OldPasswordWrong {
            get {
                return ResourceManager.GetString("OldPasswordWrong", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string OptionalFields {
            get {
                return ResourceManager.GetString("OptionalFields", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PasswordsNotMatch {
            get {
                return ResourceManager.GetString("PasswordsNotMatch", resourceCulture);
            }
        }
        
        public static string Patient {
            get {
                return ResourceManager.GetString("Patient", resourceCulture);
            }
        }
        
        public static string PatientEditCompleted {
            get {
                return ResourceManager.GetString("PatientEditCompleted", resourceCulture);
            }
        }
        
        public static string PatientEditProfile {
            get {
                return ResourceManager.GetString("PatientEditProfile", resourceCulture);
            }
        }
        
        public static string PatientMode {
            get {
                return ResourceManager.GetString("PatientMode", resourceCulture);
            }
        }
        
        public static string PatientNotFound {
            get {
                return ResourceManager.GetString("PatientNotFound", resourceCulture);
            }
        }
        
        public static string PatientNotPresentInAnyOfGroups {
            get {
                return ResourceManager.GetString("PatientNotPresentInAnyOfGroups", resourceCulture);
            }
        }
        
        public static string PatientNotPresentInWorkingGroup {
            get {
                return ResourceManager.GetString("PatientNotPresentInWorkingGroup", resourceCulture);
            }
        }
        
        public static string PatientSelection {
            get {
                return ResourceManager.GetString("PatientSelection", resourceCulture);
            }
        }
        
        public static string PatientSignUp {
            get {
                return ResourceManager.GetString("PatientSignUp", resourceCulture);
            }
        }
        
        public static string PatientSignUpCompleted {
            get {
                return ResourceManager.GetString("PatientSignUpCompleted", resourceCulture);
            }
        }
        
        public static string PatientSignUpError {
            get {
                return ResourceManager.GetString("PatientSignUpError", resourceCulture);
            }
        }
        
        public static string PerformedInTelemedicine {
            get {
                return ResourceManager.GetString("PerformedInTelemedicine", resourceCulture);
            }
        }
        
        public static string PermissionNeededToUseFeature {
            get {
                return ResourceManager.GetString("PermissionNeededToUseFeature", resourceCulture);
            }
        }
        
        public static string PhoneNumber {
            get {
                return ResourceManager.GetString("PhoneNumber", resourceCulture);
            }
        }
        
        public static string Preferences {
            get {
                return ResourceManager.GetString("Preferences", resourceCulture);
            }
        }
        
        public static string PTMT {
            get {
                return ResourceManager.GetString("PTMT", resourceCulture);
            }
        }
        
        public static string QuestionEcgDuration {
            get {
                return ResourceManager.GetString("QuestionEcgDuration", resourceCulture);
            }
        }
        
        public static string QuestionIncludeEcgMedicalReport {
            get {
                return ResourceManager.GetString("QuestionIncludeEcgMedicalReport", resourceCulture);
            }
        }
        
        public static string RangeInterval {
            get {
                return ResourceManager.GetString("RangeInterval", resourceCulture);
            }
        }
        
        public static string ReadingData {
            get {
                return ResourceManager.GetString("ReadingData", resourceCulture);
            }
        }
        
        public static string RecordingDate {
            get {
                return ResourceManager.GetString("RecordingDate", resourceCulture);
            }
        }
        
        public static string RegisterNewPatient {
            get {
                return ResourceManager.GetString("RegisterNewPatient", resourceCulture);
            }
        }
        
        public static string RR {
            get {
                return ResourceManager.GetString("RR", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string SearchCity {
            get {
                return ResourceManager.GetString("SearchCity", resourceCulture);
            }
        }
        
        public static string SearchingBluetoothDevice {
            get {
                return ResourceManager.GetString("SearchingBluetoothDevice", resourceCulture);
            }
        }
        
        public static string SearchingUsbDevice {
            get {
                return ResourceManager.GetString("SearchingUsbDevice", resourceCulture);
            }
        }
        
        public static string SearchPatient {
            get {
                return ResourceManager.GetString("SearchPatient", resourceCulture);
            }
        }
        
        public static string SearchPatientByLastFirstName {
            get {
                return ResourceManager.GetString("SearchPatientByLastFirstName", resourceCulture);
            }
        }
        
        public static string SearchPatientByLastFirstNameNotes {
            get {
                return ResourceManager.GetString("SearchPatientByLastFirstNameNotes", resourceCulture);
            }
        }
        
        public static string SearchPatientByTaxCode {
            get {
                return ResourceManager.GetString("SearchPatientByTaxCode", resourceCulture);
            }
        }
        
        public static string SearchPatientByTaxCodeNotes {
            get {
                return ResourceManager.GetString("SearchPatientByTaxCodeNotes", resourceCulture);
            }
        }
        
        public static string SearchState {
            get {
                return ResourceManager.GetString("SearchState", resourceCulture);
            }
        }
        
        public static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string SelectBtDevice {
            get {
                return ResourceManager.GetString("SelectBtDevice", resourceCulture);
            }
        }
        
        public static string SelectDevice {
            get {
                return ResourceManager.GetString("SelectDevice", resourceCulture);
            }
        }
        
        public static string SelectGroupFromCommonGroups {
            get {
                return ResourceManager.GetString("SelectGroupFromCommonGroups", resourceCulture);
            }
        }
        
        public static string SelectGroupToImportPatient {
            get {
                return ResourceManager.GetString("SelectGroupToImportPatient", resourceCulture);
            }
        }
        
        public static string SelectWorkingGroup {
            get {
                return ResourceManager.GetString("SelectWorkingGroup", resourceCulture);
            }
        }
        
        public static string ServerUnavailable {
            get {
                return ResourceManager.GetString("ServerUnavailable", resourceCulture);
            }
        }
        
        public static string SessionConcluded {
            get {
                return ResourceManager.GetString("SessionConcluded", resourceCulture);
            }
        }
        
        public static string Sex {
            get {
                return ResourceManager.GetString("Sex", resourceCulture);
            }
        }
        
        public static string Share {
            get {
                return ResourceManager.GetString("Share", resourceCulture);
            }
        }
        
        public static string ShowEcgInitialWarning {
            get {
                return ResourceManager.GetString("ShowEcgInitialWarning", resourceCulture);
            }
        }
        
        public static string ShowRealTimeEcg {
            get {
                return ResourceManager.GetString("ShowRealTimeEcg", resourceCulture);
            }
        }
        
        public static string SlowConnection {
            get {
                return ResourceManager.GetString("SlowConnection", resourceCulture);
            }
        }
        
        public static string SPO2 {
            get {
                return ResourceManager.GetString("SPO2", resourceCulture);
            }
        }
        
        public static string SPR {
            get {
                return ResourceManager.GetString("SPR", resourceCulture);
            }
        }
        
        public static string StarEcgHolterRecording {
            get {
                return ResourceManager.GetString("StarEcgHolterRecording", resourceCulture);
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string StartMeasure {
            get {
                return ResourceManager.GetString("StartMeasure", resourceCulture);
            }
        }
        
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        public static string StateSelection {
            get {
                return ResourceManager.GetString("StateSelection", resourceCulture);
            }
        }
        
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string TaxCode {
            get {
                return ResourceManager.GetString("TaxCode", resourceCulture);
            }
        }
        
        public static string TEMP {
            get {
                return ResourceManager.GetString("TEMP", resourceCulture);
            }
        }
        
        public static string Temperature {
            get {
                return ResourceManager.GetString("Temperature", resourceCulture);
            }
        }
        
        public static string TemperatureC {
            get {
                return ResourceManager.GetString("TemperatureC", resourceCulture);
            }
        }
        
        public static string TemperatureF {
            get {
                return ResourceManager.GetString("TemperatureF", resourceCulture);
            }
        }
        
        public static string TimeRanges {
            get {
                return ResourceManager.GetString("TimeRanges", resourceCulture);
            }
        }
        
        public static string TryAgain {
            get {
                return ResourceManager.GetString("TryAgain", resourceCulture);
            }
        }
        
        public static string TYPE_27f15cc0_48a4_40f7_94e1_de007433c11d {
            get {
                return ResourceManager.GetString("TYPE-27f15cc0-48a4-40f7-94e1-de007433c11d", resourceCulture);
            }
        }
        
        public static string TYPE_3849fbd7_b09b_47f4_959f_32ff71a23661 {
            get {
                return ResourceManager.GetString("TYPE-3849fbd7-b09b-47f4-959f-32ff71a23661", resourceCulture);
            }
        }
        
        public static string TYPE_3d5837ed_5959_4f93_bcd5_7b767a313bb3 {
            get {
                return ResourceManager.GetString("TYPE-3d5837ed-5959-4f93-bcd5-7b767a313bb3", resourceCulture);
            }
        }
        
        public static string TYPE_41f17186_afe2_4227_b13d_23ebe147d56d {
            get {
                return ResourceManager.GetString("TYPE-41f17186-afe2-4227-b13d-23ebe147d56d", resourceCulture);
            }
        }
        
        public static string TYPE_491998cc_8b4f_4e84_8c51_1c2485fb1846 {
            get {
                return ResourceManager.GetString("TYPE-491998cc-8b4f-4e84-8c51-1c2485fb1846", resourceCulture);
            }
        }
        
        public static string TYPE_59f103ff_cc6c_4d6c_b210_f00f5eda129c {
            get {
                return ResourceManager.GetString("TYPE-59f103ff-cc6c-4d6c-b210-f00f5eda129c", resourceCulture);
            }
        }
        
        public static string TYPE_6b5d01f7_38ff_4c33_b24b_655c39e5d3d2 {
            get {
                return ResourceManager.GetString("TYPE-6b5d01f7-38ff-4c33-b24b-655c39e5d3d2", resourceCulture);
            }
        }
        
        public static string TYPE_79185c9e_2b6c_4367_9f5c_6d68789349e2 {
            get {
                return ResourceManager.GetString("TYPE-79185c9e-2b6c-4367-9f5c-6d68789349e2", resourceCulture);
            }
        }
        
        public static string TYPE_7e42d196_48c4_489b_90ea_a317820bd2cf {
            get {
                return ResourceManager.GetString("TYPE-7e42d196-48c4-489b-90ea-a317820bd2cf", resourceCulture);
            }
        }
        
        public static string TYPE_8c0a50da_a074_49f8_bdc4_bcbc88b2f87a {
            get {
                return ResourceManager.GetString("TYPE-8c0a50da-a074-49f8-bdc4-bcbc88b2f87a", resourceCulture);
            }
        }
        
        public static string TYPE_9678ce03_4dba_4d85_aea6_b246336545be {
            get {
                return ResourceManager.GetString("TYPE-9678ce03-4dba-4d85-aea6-b246336545be", resourceCulture);
            }
        }
        
        public static string TYPE_b6b75ff0_8617_4cc2_96de_73f0605ce52d {
            get {
                return ResourceManager.GetString("TYPE-b6b75ff0-8617-4cc2-96de-73f0605ce52d", resourceCulture);
            }
        }
        
        public static string TYPE_b86dfeca_678d_4fa8_8993_a0b64ad5cf82 {
            get {
                return ResourceManager.GetString("TYPE-b86dfeca-678d-4fa8-8993-a0b64ad5cf82", resourceCulture);
            }
        }
        
        public static string TYPE_b8d2c2a9_cae1_47a1_a441_be541e79f447 {
            get {
                return ResourceManager.GetString("TYPE-b8d2c2a9-cae1-47a1-a441-be541e79f447", resourceCulture);
            }
        }
        
        public static string TYPE_bb4b1c95_89ba_4795_a497_3a2e5b4b2605 {
            get {
                return ResourceManager.GetString("TYPE-bb4b1c95-89ba-4795-a497-3a2e5b4b2605", resourceCulture);
            }
        }
        
        public static string TYPE_d5c42bb4_b1bd_46ab_bea4_479b9b01fcce {
            get {
                return ResourceManager.GetString("TYPE-d5c42bb4-b1bd-46ab-bea4-479b9b01fcce", resourceCulture);
            }
        }
        
        public static string TYPE_d7adec2e_83f9_4ce0_9136_033b8a0fb17b {
            get {
                return ResourceManager.GetString("TYPE-d7adec2e-83f9-4ce0-9136-033b8a0fb17b", resourceCulture);
            }
        }
        
        public static string TYPE_d7bf4f57_31d0_4253_ac62_ba21464e8a03 {
            get {
                return ResourceManager.GetString("TYPE-d7bf4f57-31d0-4253-ac62-ba21464e8a03", resourceCulture);
            }
        }
        
        public static string TYPE_dc65b8e3_f854_4103_94be_485a2a30a72c {
            get {
                return ResourceManager.GetString("TYPE-dc65b8e3-f854-4103-94be-485a2a30a72c", resourceCulture);
            }
        }
        
        public static string TYPE_e1c2579e_f305_484c_9d6e_6f71984de41d {
            get {
                return ResourceManager.GetString("TYPE-e1c2579e-f305-484c-9d6e-6f71984de41d", resourceCulture);
            }
        }
        
        public static string TYPE_e63f6e2c_9f22_4c57_8c50_7f7bd0f5dee7 {
            get {
                return ResourceManager.GetString("TYPE-e63f6e2c-9f22-4c57-8c50-7f7bd0f5dee7", resourceCulture);
            }
        }
        
        public static string TYPE_e698e660_63a6_4415_966d_4fc474303731 {
            get {
                return ResourceManager.GetString("TYPE-e698e660-63a6-4415-966d-4fc474303731", resourceCulture);
            }
        }
        
        public static string TYPE_fb84197c_b83e_451e_afd1_68ad04c1b7e7 {
            get {
                return ResourceManager.GetString("TYPE-fb84197c-b83e-451e-afd1-68ad04c1b7e7", resourceCulture);
            }
        }
        
        public static string TYPE_fb8c424d_ce03_4201_a76e_fa75a8281550 {
            get {
                return ResourceManager.GetString("TYPE-fb8c424d-ce03-4201-a76e-fa75a8281550", resourceCulture);
            }
        }
        
        public static string TYPE_fc8704f3_6b31_4239_855c_69bae7571e35 {
            get {
                return ResourceManager.GetString("TYPE-fc8704f3-6b31-4239-855c-69bae7571e35", resourceCulture);
            }
        }
        
        public static string UnableToOpenFile {
            get {
                return ResourceManager.GetString("UnableToOpenFile", resourceCulture);
            }
        }
        
        public static string Units {
            get {
                return ResourceManager.GetString("Units", resourceCulture);
            }
        }
        
        public static string UnsupportedBluetoothDeviceForCategory {
            get {
                return ResourceManager.GetString("UnsupportedBluetoothDeviceForCategory", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string UpdateLater {
            get {
                return ResourceManager.GetString("UpdateLater", resourceCulture);
            }
        }
        
        public static string UploadingData {
            get {
                return ResourceManager.GetString("UploadingData", resourceCulture);
            }
        }
        
        public static string Usb {
            get {
                return ResourceManager.GetString("Usb", resourceCulture);
            }
        }
        
        public static string Username {
            get {
                return ResourceManager.GetString("Username", resourceCulture);
            }
        }
        
        public static string WatingForBluetooth {
            get {
                return ResourceManager.GetString("WatingForBluetooth", resourceCulture);
            }
        }
        
        public static string Weight {
            get {
                return ResourceManager.GetString("Weight", resourceCulture);
            }
        }
        
        public static string WeightKg {
            get {
                return ResourceManager.GetString("WeightKg", resourceCulture);
            }
        }
        
        public static string WeightLb {
            get {
                return ResourceManager.GetString("WeightLb", resourceCulture);
            }
        }
        
        public static string WeightSt {
            get {
                return ResourceManager.GetString("WeightSt", resourceCulture);
            }
        }
        
        public static string WGHT {
            get {
                return ResourceManager.GetString("WGHT", resourceCulture);
            }
        }
        
        public static string XAsisWithUinit {
            get {
                return ResourceManager.GetString("XAsisWithUinit", resourceCulture);
            }
        }
        
        public static string XAxis {
            get {
                return ResourceManager.GetString("XAxis", resourceCulture);
            }
        }
        
        public static string YAsisWithUinit {
            get {
                return ResourceManager.GetString("YAsisWithUinit", resourceCulture);
            }
        }
        
        public static string YAxis {
            get {
                return ResourceManager.GetString("YAxis", resourceCulture);
            }
        }
        
        public static string Years {
            get {
                return ResourceManager.GetString("Years", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
