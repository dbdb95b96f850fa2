/*
 * Shared logic for the recorder pages: it asks mHelper for system and patient information,
 * measures how long the last recording ran, and can store a holter entry on the patient's record.
 * The public CheckHolterSettings runs a chain of overloads: system info first, then the last
 * recording's data with progress reported through the callback, then the duration check and
 * optional save, and finally navigation with that data. The patient id is passed on only in
 * Monitoring mode; other modes pass null. SavePatientHolterIfNotExists gathers the names and clock
 * id read from the device plus the patient user, then hands them to the overload that takes the
 * user object.
 */
using System;
using System.Threading.Tasks;
using LiveCaptureCommons;
using LiveCaptureCommons.BeneWare;
using LiveCaptureCommons.Connectors;
using LiveCaptureCommons.Domain;
using Prism.Navigation;
using Prism.Services;

namespace LiveCapture.ViewModels
{
    public abstract class AbpmBaseViewModel : ViewModelBase
    {
        protected readonly AbpmBeneWareHelper mHelper;

        public async Task<bool> SavePatientHolterIfNotExists(string patientId, string recordingDate, int recordNum)
        {
            var info = await ShowActivityIndicator(mHelper.GetPatientHolterInfo());
            // Loads the patient user with loadMeasurements false, so that user's measurements are
            // not fetched for this step.
            var patientUser = await CloudManager.SharedInstance.User(patientId, loadMeasurements: false);

            return await SavePatientHolterIfNotExists(
                user: patientUser,
                firstName: info.FirstNameReadFromFile,
                lastName: info.FamilyNameReadFromFile,
                recorderClockId: info.ClockIdReadFromFile,
                recordNum: recordNum,
                startDate: recordingDate
            );
        }

        public async Task<bool> CheckHolterSettings(
            string patientId,
            Action<int, int> progressCallback,
            TimeSpan? morningStartTime
        )
        {
            var systemInfo = await ShowActivityIndicator(mHelper.GetSystemInfo());
            var checkPatient = AppGlobals.AbpmConfigurationMode == AbpmConfigurationModes.Monitoring;
            // The whole download-and-check chain runs under one activity indicator, which starts
            // after the system info call's own indicator has ended.
            return await ShowActivityIndicator(
                CheckHolterSettings(
                    systemInfo: systemInfo,
                    checkPatient: checkPatient,
                    progressCallback: progressCallback,
                    morningStartTime: morningStartTime,
                    patientId: patientId
                )
            );
        }

        private async Task<bool> CheckHolterSettings(
            BeneABPSystemInfo systemInfo,
            bool checkPatient,
            Action<int, int> progressCallback,
            TimeSpan? morningStartTime,
            string patientId
        )
        {
            var holtersInfo = await mHelper.GetLastRecordingPatientData(systemInfo, progressCallback);
            return await CheckHolterSettings(
                data: holtersInfo,
                patientId: checkPatient ? patientId : null,
                morningStartTime: morningStartTime
            );
        }

        private async Task<bool> CheckHolterSettings(
            AbpmHolterValue data,
            TimeSpan? morningStartTime,
            string patientId
            )
        {
            var recDuration = await GetRecordingDuration(data, morningStartTime);
            // Note: At least 23 hours of recording, and not empty
            if (recDuration.TotalHours >= 23 && !await data.Analysis.IsRecordingEmpty())
                await SavePatientHolterIfNotExists(
                    patientId: patientId,
                    recordingDate: data.RecordingDate,
                    recordNum: data.RecordNum
                );
            // Navigation happens whether or not the save ran, and the save's returned value is
            // discarded.
            return await NavigationService.NavigateAsync(data);
        }
    }
}
