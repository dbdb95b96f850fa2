/*
 * Loads a finished measurement on navigation, derives its duration and heart rate, then runs the
 * platform analysis on its samples and uses the outcome to offer either upload or export. Upload
 * makes sure a login exists first, saves through the data service and, on success, stores the
 * returned model and switches the screen to export. Export asks for storage permission, lets the
 * user pick PDF or XML, and then offers to view or share the written file. The measurement field
 * and the mUploadDone flag are the state these steps share, and the remaining methods navigate
 * elsewhere and log analytics events.
 */
using Acr.UserDialogs;
using LiveCapture.Pages;
using LiveCapture.Services;
using LiveCapture.Services.Converters;
using Prism;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Extensions;
using LiveCaptureCommons.Services;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace LiveCapture.ViewModels
{
    public class EcgMeasurementViewModel : ViewModelBase, INavigationAware, IPageLifecycleAware
    {
        Measurement measurement;
        /// <summary>
        /// These properties can only be set; the class reads their backing fields directly, so each
        /// setter exists to store the value and notify the bound view.
        /// </summary>
        public Measurement Measurement { set => SetProperty(ref measurement, value); }

        EcgData ecgData;
        public EcgData EcgData { set => SetProperty(ref ecgData, value); }

        EcgSettings ecgSettings;
        public EcgSettings EcgSettings { set => SetProperty(ref ecgSettings, value); }        

        string ecgDuration;
        public string EcgDuration { set => SetProperty(ref ecgDuration, value); }

        int bpm;
        public int Bpm { set => SetProperty(ref bpm, value); }

        bool isUploadButtonVisible;
        public bool IsUploadButtonVisible { set => SetProperty(ref isUploadButtonVisible, value); }

        bool exportButtonVisible;
        public bool ExportButtonVisible { set => SetProperty(ref exportButtonVisible, value); }

        int pageNumber;
        public int PageNumber { set => SetProperty(ref pageNumber, value); }

        int totalPages;
        public int TotalPages { set => SetProperty(ref totalPages, value); }

        string pageInfo;
        public string PageInfo { set => SetProperty(ref pageInfo, value); }

        /// <summary>
        /// Taken from the incoming measurement in OnNavigatedTo and replaced with the saved model's
        /// id after a successful upload.
        /// </summary>
        string mMeasurementId;
        /// <summary>
        /// Becomes true only after a successful upload; ExportAsync reads it to keep the upload
        /// button hidden and export shown once the measurement is on the server.
        /// </summary>
        bool mUploadDone;
        double mDurationMinutes;

        public DelegateCommand ExportCommand { get; }
        public DelegateCommand UploadCommand { get; }
        public DelegateCommand ShowInstructionsCommand { get; }
        public DelegateCommand ShowEcgSettingsPopupCommand { get; }
        public DelegateCommand StartNewMeasurementCommand { get; }
        public DelegateCommand ShowMedicalReportsCommand { get; }


        #region Private methods
        void UpdatePageInfo()
        {
            // With both counters at 1, as OnNavigatedTo sets them, this yields "1/1".
            PageInfo = $"{pageNumber}/{totalPages}";
        }

        async void ShowEcgSettingsPopup()
        {
            var result = await NavigationService.ShowPopupAsync<EcgSettingsPopupPageViewModel>(
                new NavigationParameters
                { { Const.EcgSettingsParameterKey, ecgSettings } });
            // A null result or settings with IsDirty false leave the current settings as they
            // were, so closing the popup without changes does nothing.
            var settings = result.GetResultValue<EcgSettings>();
            if (settings != null && settings.IsDirty)
            {
                EcgSettings = settings;
            }
        }

        async void UploadAsync()
        {
            // With no stored auth state, a login popup is shown; a failed login ends the upload
            // before anything is saved, and a successful one is followed by reading the auth state
            // again.
            var authState = await AuthService.GetModelAsync();
            if (authState == null)
            {
                var loginResult = await NavigationService.ShowPopupAsync<LoginPopupPageViewModel>();
                if (!loginResult.Success)
                {
                    return;
                }

                authState = await AuthService.GetModelAsync();
            }            

            UserDialogs.Instance.ShowLoading("PatientsLoading".Localize());
            // The measurement is saved against the logged-in patient, with a loading overlay shown
            // only for the duration of the save.
            var (saveResult, savedModel) = await DataService.SaveMeasurementAsync(
                measurement,
                authState.UserInfo.PatientInfo.Patient,
                true,
                true);
            UserDialogs.Instance.HideLoading();

            switch (saveResult)
            {
                // On success the saved id and model replace the local ones, upload is hidden,
                // export is shown, and the flag records that the upload happened.
                case MeasurementSaveStates.Success:
                    mMeasurementId = savedModel.MeasurementId;
                    Measurement = savedModel;
                    IsUploadButtonVisible = false;
                    ExportButtonVisible = true;
                    mUploadDone = true;
                    break;
                // After a one-second wait, the toast names the participant initials taken from the
                // returned model.
                case MeasurementSaveStates.RejectedByDoctor:
                    await Task.Delay(TimeSpan.FromSeconds(1));
                    UserDialogs.Instance.Toast(string.Format("ToastMeasurementRejectedForPatient".Localize(), savedModel.PaticipantInitials));
                    break;
                // Any other save state gets the generic failure toast after the same one-second
                // wait.
                default:
                    await Task.Delay(TimeSpan.FromSeconds(1));
                    UserDialogs.Instance.Toast("ToastMeasurementUploadFailed".Localize());
                    break;
            }
        }

        async void ExportAsync()
        {
            // If storage-write permission is refused, the method returns before showing any
            // choice.
            var status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageWrite>();
            if (status != Xamarin.Essentials.PermissionStatus.Granted)
            {
                return;
            }

            var result = await UserDialogs.Instance.ActionSheetAsync("SaveTitle".Localize(),
                "GeneralCancelButtonText".Localize(), null, null, new[]
                    {"ActionTypePdfOnlyTitle".Localize(), "ActionTypeECGAsFileTitle".Localize()});
            // The choice is matched against the same localized titles that built the sheet; cancel
            // or any other result matches neither branch, so nothing is written.
            if (result == "ActionTypePdfOnlyTitle".Localize())
            {
                var file = await DataService.SaveToFileAsync(measurement, Const.ExportFormat.Pdf);
                // ShowActionAfterExportAsync is async void and not awaited, so this method goes on
                // to the lines below while the follow-up sheet is still open.
                ShowActionAfterExportAsync(file);
            }
            if (result == "ActionTypeECGAsFileTitle".Localize())
            {
                var file = await DataService.SaveToFileAsync(measurement, Const.ExportFormat.Xml);
                ShowActionAfterExportAsync(file);
            }

            IsBusy = false;

            // After an upload, this keeps the upload button hidden and export visible.
            if (mUploadDone)
            {
                IsUploadButtonVisible = false;
                ExportButtonVisible = true;
            }
        }

        async void ShowActionAfterExportAsync(string filePath)
        {
            var result = await UserDialogs.Instance.ActionSheetAsync("SaveSuccessDoneTitle".Localize(),
                "GeneralCancelButtonText".Localize(),
                null, null, new[]
                {
                    "ActionViewAction".Localize(), "ActionShareAction".Localize()
                });

            if (result == "ActionViewAction".Localize())
            {
                // The path is opened with Const.XmlExtension replaced by Const.PdfExtension, so
                // the viewer is pointed at the PDF path even after an XML export; sharing uses the
                // path as returned.
                await Xamarin.Essentials.Launcher.OpenAsync(new Xamarin.Essentials.OpenFileRequest
                {
                    File = new Xamarin.Essentials.ReadOnlyFile(filePath.Replace(Const.XmlExtension, Const.PdfExtension))
                });
            }
            else if (result == "ActionShareAction".Localize())
            {
                await Xamarin.Essentials.Share.RequestAsync(new Xamarin.Essentials.ShareFileRequest
                {
                    File = new Xamarin.Essentials.ShareFile(filePath)
                });
            }
        }

        async void ShowInstructionsPage()
        {
            var param = new NavigationParameters { { Const.FromSessionParameterKey, true } };
            // The analytics event is sent only after the navigation call completes.
            await NavigationService.NavigateAsync<InstructionsPage>(param);
            AnalyticsService.SendEvent(Const.TrackingCategoryNavigation, "Pressed to view documentation & recordings");
        }

        async void StartNewMeasurement()
        {
            NavigationParameters param = null;
            // Only a confirmed dialog returns to the root page with the restart flag; the
            // analytics event is sent whether or not the user confirmed.
            var result = await UserDialogs.Instance.ConfirmAsync("ActionNewMeasurement".Localize() + "!");
            
            if (result)
            {
                param = new NavigationParameters { { Const.RestartMeasruementParameterKey, true } };
                await NavigationService.GoBackToRootAsync(param);
            }

            AnalyticsService.SendEvent(Const.TrackingCategoryNavigation, "Pressed to start a new measurement");
        }

        void ShowMedicalReports()
        {
            var param = new NavigationParameters { { Const.HasMedicalReportsParameterKey, true } };
            // The navigation is not awaited, so the analytics event goes out straight away.
            NavigationService.NavigateAsync<RecordingsMenuPageViewModel>(param);
            AnalyticsService.SendEvent(Const.TrackingCategoryNavigation, "Opened recordings with medical reports");
        }

        #endregion

        #region INavigationAware implementation
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // State is rebuilt only when a measurement is passed in; the analysis below reads the
            // measurement field in every case and so needs it to be set already.
            if (parameters.ContainsKey(Const.EcgSessionParameterKey))
            {
                Measurement = parameters.GetValue<Measurement>(Const.EcgSessionParameterKey);
                mMeasurementId = measurement.MeasurementId;

                var ecg = measurement.RecordingData;
                EcgData = ecg.CreateEcgData();
                EcgSettings = ecg.EcgSettings;
                // A recording with no channels, or an empty first channel, shows a zero duration
                // and a zero heart rate together with an explanatory title.
                if (ecg.Ecg.Length == 0 || ecg.Ecg[0].Length == 0)
                {
                    ViewTitle = "ECGMetDataAndDuration".Localize();
                    EcgDuration = "00:00:00";
                    Bpm = 0;
                }
                else
                {
                    ViewTitle = "";
                    // Duration is the first channel's sample count over the sampling frequency;
                    // for example, 5000 samples at 500 Hz give 5000 * 1000 / 500 = 10000 ms, shown
                    // as "00:00:10.000".
                    var timeSpan = TimeSpan.FromMilliseconds(ecg.Ecg[0].Length * 1000 / ecg.MetaData.SamplingFreq);
                    // One day or more gets a day prefix (both branches use the same format), so 26
                    // hours show as "1d 02:00:00.000"; shorter spans use hh:mm:ss.fff.
                    if (timeSpan.Days > 1)
                    {
                        EcgDuration = timeSpan.ToString("d'd 'hh':'mm':'ss'.'fff", CultureInfo.InvariantCulture);
                    }
                    else if (timeSpan.Days == 1)
                    {
                        EcgDuration = timeSpan.ToString("d'd 'hh':'mm':'ss'.'fff", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        EcgDuration = timeSpan.ToString("hh':'mm':'ss'.'fff", CultureInfo.InvariantCulture);
                    }
                    // The heart rate is the beats found by the analysis below, scaled by 60 over
                    // the duration in minutes and truncated; for example, 3 beats over 2 minutes
                    // give 3 * 30 = 90.
                    mDurationMinutes = timeSpan.TotalMinutes;
                }

                PageNumber = 1;
                TotalPages = 1;                
                UpdatePageInfo();
            }

            var ekg = measurement.Ekg;
            // Analysis is run as start, results, end on the Ekg samples.
            DevicePlatform.Analysis.AnalysisStart(out var errorMessage);
            var result = DevicePlatform.Analysis.GetResults(ekg.ToArray());
            DevicePlatform.Analysis.AnalysisEnd(out var stopErrorMessage);
            // A null result or peak list counts as zero peaks, and a missing heart rate counts as
            // zero.
            int peaksCount = result?.Peaks?.Count ?? 0;
            if (mDurationMinutes > 0)
                Bpm = (int)(peaksCount * (60.0 / mDurationMinutes));
            Handle(peaksCount, result?.Heart_rate_BPM ?? 0);
            // Checks run in order (too many peaks, no peaks, mean rate of 30 or less), and the
            // first match shows export with an error message; only a recording that passes all
            // three offers upload. For example, 40 peaks within the limit at 25 bpm gives the
            // second error.
            void Handle(int count, int hrMean)
            {
                if (count > Const.MaxPeaksCountForCardioMapping)
                {
                    IsUploadButtonVisible = false;
                    ExportButtonVisible = true;
                    AnalysisErrorHelper.Handle(DevicePlatform, "InfoAnalysisError4");
                }
                else if (count == 0)
                {
                    IsUploadButtonVisible = false;
                    ExportButtonVisible = true;
                    AnalysisErrorHelper.Handle(DevicePlatform, "InfoAnalysisError3");
                }
                else if (hrMean <= 30)
                {
                    IsUploadButtonVisible = false;
                    ExportButtonVisible = true;
                    AnalysisErrorHelper.Handle(DevicePlatform, "InfoAnalysisError2");
                }
                else
                {
                    // After an upload, the same measurement is not offered for upload again.
                    IsUploadButtonVisible = !mUploadDone;
                    ExportButtonVisible = mUploadDone;
                }
            }
        }
        #endregion

        public void OnAppearing()
        {            
        }

        public void OnDisappearing()
        {
        }
    }
}
