/*
 * Runs a single measurement category. When the page is navigated to, a manual device is redirected
 * to manual entry, while any other device has its Bluetooth connection checked. StartMeasure then
 * opens the progress page for an autonomous device, passing along the category and the flags that
 * control patient readings, loading the last reading and connecting the device.
 */
using LiveCapture.Utility;
using LiveCapture.Views;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using System;

namespace LiveCapture.ViewModels {
    public class MeasurementCategoryViewModel : ViewModelBase, IPageLifecycleAware, INavigationAware {

        private Measurement measurement;
        private MeasurementCategory measurementCategory;
        private bool isPatientInfoVisible;

        /// <summary>
        /// Forwarded to MeasurementProgressPage as the patient-measurement and load-last-reading
        /// parameters.
        /// </summary>
        bool mArePatientMeasurements;
        bool mLoadLastMeasurement;

        public Measurement Measurement { set => SetProperty(ref measurement, value); }
        public MeasurementCategory MeasurementCategory { set => SetProperty(ref measurementCategory, value); }

        public bool IsPatientInfoVisible { set => SetProperty(ref isPatientInfoVisible, value); }

        public DelegateCommand AddValueCommand { get; private set; }
        public DelegateCommand StartMeasureCommand { get; private set; }

        public MeasurementCategoryViewModel(INavigationService navigationService) : base(navigationService) {
            StartMeasureCommand = new DelegateCommand(StartMeasure);
        }

        #region Private methods

        /// <summary>
        /// A manual device never reaches the Bluetooth code, because of the return after the
        /// redirect. For other devices, the platform BLE adapter is wrapped and handed to
        /// CheckConnection together with the current device.
        /// </summary>
        async void Init() {
            if (settings.CurrentDevice.DeviceType == DeviceType.Manuel) {
                await NavigationService.NavigateAsync(nameof(ManualMeasurementCategoryPage), new NavigationParameters { { nameof(MeasurementCategory), measurementCategory } });

                return;
            }
            WrappedBluetoothAdapter adapter = new WrappedBluetoothAdapter(CrossBluetoothLE.Current.Adapter);
            connectionService.CheckConnection(settings.CurrentDevice, adapter);
        }

        /// <summary>
        /// A null measurement blocks the start with an alert. Only an Autonomous device leads on to
        /// the progress page, and that navigation always asks it to connect the device. Other
        /// device types do nothing here.
        /// </summary>
        async void StartMeasure() {
            if (measurement is null) {
                await App.Current.MainPage.DisplayAlert("Hata", "Hasta kimliği atlamadan ilerleyemezsiniz.", Constants.AlertOK);
                return;
            } else if (settings.CurrentDevice.DeviceType == DeviceType.Autonomous) {
                await NavigationService.NavigateAsync(nameof(MeasurementProgressPage), new NavigationParameters {
                    { nameof(MeasurementCategory), measurementCategory },
                    { Constants.ArePatientMeasurementNavigationParameter, mArePatientMeasurements },
                    { Constants.LoadLastReadingNavigationParameter, mLoadLastMeasurement },
                    { Constants.ConnectDeviceNavigationParameter, true }
                });
            }
        }

        #endregion

        #region IPageLifecycleAware

        public void OnNavigatedFrom(INavigationParameters parameters) {
        }
        /// <summary>
        /// Runs Init on every navigation to this page, so the device check repeats each time the
        /// page is reached; coming back from manual entry does not open it again.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters) {
            MeasurementCategory = parameters.GetValue<MeasurementCategory>(nameof(MeasurementCategory)) ?? measurementCategory;
            if (parameters.GetNavigationMode() == NavigationMode.Back && settings.CurrentDevice.DeviceType == DeviceType.Manuel) return;
            Init();
        }
        public void OnAppearing() {
        }
        public void OnDisappearing() {
        }

        #endregion

        private async void getLastDeviceAndConnect() {
        }
    }
}
