/*
 * Has the server generate a medical report PDF for one measurement and saves it on the device.
 * GeneratePdf obtains storage-write permission, builds a timestamped file path and runs
 * DownloadFileAsync. DownloadFileAsync requests the report from the web API and copies the
 * returned stream into that file. Progress is shown through ProgressText, and each update is
 * posted to the main thread. If permission is refused, the page goes back and an alert is shown.
 * Measurement must be set before a download starts, because its Id and Location are read.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using LiveCaptureCommons.Bluetooth;
using LiveCaptureCommons.Conversion.PDF2;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Domain.Database;
using LiveCaptureCommons.Localization;
using LiveCaptureCommons.WebApiServices;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LiveCapture.ViewModels
{
    public class DownloadMedicalReportPageViewModel : ViewModelBase, INavigatedAware
    {
        private string progressText;
        private bool isRunning;

        private Measurement measurement;

        public string ProgressText
        {
            set => SetProperty(ref progressText, value);
        }

        public bool IsRunning
        {
            set => SetProperty(ref isRunning, value);
        }

        public Measurement Measurement
        {
            set => SetProperty(ref measurement, value);
        }

        private async Task DownloadReport()
        {
            await GeneratePdf();
        }

        private async Task GeneratePdf()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            // Because || short-circuits, the permission prompt appears only when the current
            // status is not already Granted.
            if (status == PermissionStatus.Granted ||
                await Permissions.RequestAsync<Permissions.StorageWrite>() == PermissionStatus.Granted)
            {
                var filePath = GetDefaultMedicalReportFileName(measurement);

                // ShowActionAfterExportAsync is async void, so it is not awaited; it only posts UI
                // updates. After a failure the error text stays and only the spinner stops.
                if (await DownloadFileAsync(filePath))
                    ShowActionAfterExportAsync(filePath);
                else
                    Device.BeginInvokeOnMainThread(() => IsRunning = false);
            }
            else
            {
                // The page is left first, and the alert is shown afterwards.
                await NavigationService.GoBackAsync();

                await Utils.ShowAlert(Utils.Resources.GetString("ErrorDownloadPermission"),
                    Utils.PLEASE_VALIDATE_YOUR_INPUT);
            }
        }

        private async Task<bool> DownloadFileAsync(string filePath)
        {
            Device.BeginInvokeOnMainThread(() => { ProgressText = Utils.Resources.GetString("GenerateMedicalReport"); });

            try
            {
                var api = new WebApiService(Utils.UrlServerAddress, Utils.UserLogin, Utils.UserPassword);
                var id = measurement.Id;
                Stream stream;
                var qtEnabled = Utils.ReadSetting<bool>(Utils.KEY_QT);
                // Filtered output (1) is requested only when the QT setting is on and the local
                // database holds a processed sample for this measurement; otherwise 0 is sent.
                var filterOn = qtEnabled && DatabaseHandler.GetSampleProcessedByMeasurementId(id) != null;
                // A measurement that has ArrangedArray2D is passed whole; otherwise only its Id is
                // passed.
                if (measurement.ArrangedArray2D != null)
                    stream = await api.GenerateMedicalReportAsync(measurement, filterOn ? 1 : 0);
                else
                    stream = await api.GenerateMedicalReportAsync(id, filterOn ? 1 : 0);

                Device.BeginInvokeOnMainThread(() =>
                {
                    ProgressText = Utils.Resources.GetString("DownloadMedicalReport");
                });

                // FileMode.Create overwrites any file at the same path. The using blocks close the
                // response stream and the file before "FileDownloaded" is shown.
                using (stream)
                using (var file = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    await stream.CopyToAsync(file);
                }

                Device.BeginInvokeOnMainThread(() => { ProgressText = Utils.Resources.GetString("FileDownloaded"); });
                return true;
            }
            catch (WebException webException)
            {
                // Only WebException is caught here. A ConnectFailure shows the server message and
                // any other status shows the local-report error; other exception types reach the
                // caller.
                if (webException.Status == WebExceptionStatus.ConnectFailure)
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ProgressText = Utils.Resources.GetString("ErrorServerInProgress");
                    });
                else
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ProgressText = Utils.Resources.GetString("ErrorCreateLocalReport");
                    });
                return false;
            }
        }

        private string GetDefaultMedicalReportFileName(Measurement measurement)
        {
            var today = DateTime.Now;
            // Example: a location named "Clinic A" gives Documents/<yyyyMMdd_HHmmss>_Clinic
            // A_<localized "Report">.pdf, with the name passed through Utils.Ellipsis with a limit
            // of 40. The timestamp has one-second resolution, so two reports for the same location
            // in the same second share a path.
            var reportName = Utils.Ellipsis(measurement.Location.Name, 40);

            var todayFileName = $"{today:yyyyMMdd_HHmmss}_";
            return $"/storage/emulated/0/Documents/{todayFileName}{reportName}_{Utils.Resources.GetString("Report")}.pdf";
        }

        /// <summary>
        /// Sets the final state on the main thread: the enlarge hint is shown and IsRunning is
        /// cleared.
        /// </summary>
        private async void ShowActionAfterExportAsync(string filePath)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ProgressText = Utils.Resources.GetString("PressToEnlarge");
                IsRunning = false;
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
