/*
 * Turns the device's download progress into a 0–1 fraction and a "p/total" label. When the
 * callback reports the last block, it starts the completion step without awaiting it. That step
 * stops unless there is a current user and AbpmHolterValue.Current. Otherwise it saves the holter
 * entry only for recordings of 23 hours or more, then opens the results page with the data.
 */
using System;
using System.Threading.Tasks;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;

namespace LiveCapture.ViewModels
{
    public class AbpmDownloadPageViewModel : AbpmBaseViewModel
    {
        private double progress;
        private string progressText;


        public double Progress
        {
            set => SetProperty(ref progress, value);
        }

        public string ProgressText
        {
            set => SetProperty(ref progressText, value);
        }

        private void ProgressCallback(int p, int total)
        {
            // For p = 30 and total = 120 this gives 0.25 and the text "30/120". The double cast
            // keeps the division from truncating to 0.
            Progress = ((double)p / total);
            ProgressText = $"{p}/{total}";
            if (p == total)
                _ = OnDownloadCompleted();
        }

        private async Task OnDownloadCompleted()
        {
            var patient = AppGlobals.CurrentUserSafe;
            if (patient == null)
                return;

            var data = AbpmHolterValue.Current;
            if (data == null)
                return;

            // A failure to read the duration or to save is shown, and the results still open.
            try
            {
                var recDuration = await GetRecordingDuration(data, AppGlobals.MorningStartTime?.TimeOfDay);
                if (recDuration.TotalHours >= 23)
                {
                    await SavePatientHolterIfNotExists(
                        patientId: patient.Id,
                        recordingDate: data.RecordingDate,
                        recordNum: data.RecordNum
                    );
                }
            }
            catch (Exception exception)
            {
                await Utils.ShowAlert(exception.Message);
            }
            await NavigationService.NavigateAsync(nameof(AbpmResultsPageViewModel), data);
        }
    }
}
