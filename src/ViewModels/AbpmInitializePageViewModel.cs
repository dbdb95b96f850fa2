/*
 * Backs the recorder setup form. Its setters store interval, day/night time and display choices
 * with change notification via SetProperty, and ChangeModeCommand passes a chosen configuration
 * mode to UpdateByMode. StartInitializing needs a selected Bluetooth device. It reads the name
 * fields stored on the device, builds a BeneABPSetupData from values held in AppGlobals, and
 * starts recording for the current user under an activity indicator. On success the phone vibrates
 * and navigation returns to the root page.
 */
using System;
using System.Collections.Generic;
using LiveCaptureCommons;
using LiveCaptureCommons.BeneWare;
using LiveCaptureCommons.Connectors;
using LiveCaptureCommons.Domain;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Essentials;

namespace LiveCapture.ViewModels
{
    public class AbpmInitializePageViewModel : AbpmBaseViewModel
    {
        #region param declaretions

        private string modeDescriptionText;
        private int selectedInterval;
        private int selectedDayInterval;
        private int selectedNightInterval;
        private bool showDayNightInterval;
        private TimeSpan dayTimeStart;
        private TimeSpan dayTimeEnd;
        private bool notShowResults;
        private bool silentMode;
        private AbpmConfigurationModes mConfigMode;

        #endregion param declaretions

        #region Properties

        public string ModeDescriptionText
        {
            set => SetProperty(ref modeDescriptionText, value);
        }

        public int SelectedInterval
        {
            set => SetProperty(ref selectedInterval, value);
        }

        public int SelectedDayInterval
        {
            set => SetProperty(ref selectedDayInterval, value);
        }

        public int SelectedNightInterval
        {
            set => SetProperty(ref selectedNightInterval, value);
        }

        public bool ShowDayNightInterval
        {
            set => SetProperty(ref showDayNightInterval, value);
        }

        public TimeSpan DayTimeStart
        {
            set => SetProperty(ref dayTimeStart, value);
        }

        public TimeSpan DayTimeEnd
        {
            set => SetProperty(ref dayTimeEnd, value);
        }

        public bool NotShowResults
        {
            set => SetProperty(ref notShowResults, value);
        }

        public bool SilentMode
        {
            set => SetProperty(ref silentMode, value);
        }

        /// <summary>
        /// Three fixed interval choices, 15, 20 and 30, in that order.
        /// </summary>
        public List<int> IntervalItems { get; } = new List<int>
        {
            15, 20, 30
        };

        #endregion Properties

        #region command declarations

        public DelegateCommand<AbpmConfigurationModes?> ChangeModeCommand { get; }
        public DelegateCommand StartInitializeCommand { get; }

        #endregion command declarations

        #region command actions

        private void ChangeConfigMode(AbpmConfigurationModes? mode)
        {
            // A null command parameter leaves the mode and the form unchanged.
            if (mode == null)
                return;
            UpdateByMode(mode ?? AbpmConfigurationModes.Monitoring);
        }

        private async void StartInitializing()
        {
            var deviceId = AppGlobals.BluetoothAbpmDevice;
            // With no device selected, the method returns without showing anything to the user.
            if (deviceId == null)
                return;

            // This read happens before any activity indicator appears, unlike the StartRecording
            // call below.
            var info = await mHelper.GetPatientHolterInfo();
            var patient = AppGlobals.CurrentUserSafe;
            // With no current user, nothing is started either.
            if (patient == null)
                return;
            // Every setup value is taken from AppGlobals, not from this view model's backing
            // fields, so edits on the form reach the device here only through AppGlobals.
            var mode = AppGlobals.AbpmConfigurationMode;
            var interval = AppGlobals.AbpmMeasureInterval;
            var intervalDay = AppGlobals.AbpmMeasureIntervalDay;
            var intervalNight = AppGlobals.AbpmMeasureIntervalNight;
            var fromTime = AppGlobals.AbpmMeasureFromTime;
            var toTime = AppGlobals.AbpmMeasureToTime;
            var morningStartTime = AppGlobals.MorningStartTime;
            var notShowResults = AppGlobals.AbpmNotShowResults;

            var success = await ShowActivityIndicator(
                mHelper.StartRecording(
                    config: new BeneABPSetupData
                    {
                        firstname = info.FirstNameWriteFromFile,
                        surname = info.FamilyNameWriteFromFile,
                        deviceId = deviceId,
                        mode = mode,
                        interval = interval,
                        intervalDay = intervalDay,
                        intervalNight = intervalNight,
                        fromTime = fromTime,
                        toTime = toTime,
                        morningStartTime = morningStartTime,
                        notShowResults = notShowResults
                    },
                    userId: patient.Id
                )
            );

            // If StartRecording reports failure, the page stays open with no message.
            if (success)
            {
                Vibration.Vibrate();
                await NavigationService.GoBackToRootAsync();
            }
        }
        
        #endregion command actions
    }
}
