/*
 * Finishes pairing a SOLDADEX Bluetooth device with the current patient, and starts a device scan when
 * the page is shown. On navigation, scanning begins with the base class's device filter, and the
 * State message follows the Bluetooth state the adapter reports. The next value notification from
 * the device decides the pairing. For an ECG device the result code in the reply decides; for any
 * other type the notification alone counts as success. On success the user is asked for a PIN, the
 * device is saved for the session patient, and the app moves to the archive page.
 */
using LiveCapture.Services;
using LiveCapture.Views;
using LiveCapture.Vendors.SOLDADEX;
using LiveCaptureCommons.Services;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions.EventArgs;
using Prism.Ioc;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using UserDialog = Acr.UserDialogs.UserDialogs;
using System.Timers;
using LiveCaptureCommons.Infrastructure;
using LiveCaptureLegacy.Services;
using static LiveCapture.Vendors.SOLDADEX.SoldadexDeviceHelper.CommandSubCode;

namespace LiveCapture.ViewModels
{
    public class AddSoldadexBluetoothDevicePageViewModel : BluetoothMesurementBaseViewModel, INavigatedAware
    {
        private String state;
        /// <summary>
        /// Chooses the branch in Characteristic_ValueUpdated: ECG replies are checked, and every
        /// other type is accepted as paired.
        /// </summary>
        private SoldadexDeviceHelper.DeviceType deviceType;
        private ICharacteristic mWriteCharacteristic;
        private byte[] mPairingPassword;
        private byte[] mPairingRandomNumber;
        private int mBloodPressureAvailableUserCount;

        /// <summary>
        /// Sets the state for message output
        /// </summary>
        public String State { set => this.state = value; }
       
        /// <summary>
        /// State if which device is selected by user, needed for difference between ecg and blood pressure device
        /// </summary>
        public SoldadexDeviceHelper.DeviceType DeviceType { set => this.deviceType = value; }

        protected override async void Characteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            byte[] receivedPayload = e.Characteristic.Value;
            printData(receivedPayload);

            if (this.deviceType == SoldadexDeviceHelper.DeviceType.ECG)
            {
                // Byte 5 of the reply holds the result code, so a null payload or one of 5 bytes
                // or fewer counts as a failed validation. Either eSUCCESS or code 0xBB passes. For
                // example, a 6-byte reply whose byte 5 equals eSUCCESS shows the success alert,
                // then saves the device and reports the pairing.
                bool hasResultCode = receivedPayload != null && receivedPayload.Length > 5;
                ResultCode resultCode = hasResultCode ? (ResultCode) (receivedPayload[5] & 0xFF) : default(ResultCode);

                if (!hasResultCode || !(resultCode == ResultCode.eSUCCESS || resultCode == (ResultCode) 0xBB))
                {
                    UserDialog.Instance.Alert(Messages.DeviceValidationFial);
                }
                else
                {
                    await UserDialog.Instance.AlertAsync(Messages.DeviceValidationsuccessfull);
                    // The PIN is entered and saved before the success alert and navigation.
                    await this.SavePairedDevice();
                    this.DevicePairedSuccesful();
                }
            }
            else
            {
                await this.SavePairedDevice();
                this.DevicePairedSuccesful();
            }
        }

        private async Task SavePairedDevice()
        {
            // The entered text is stored as the device PIN, together with the session patient's
            // id, the selected device's name and the device type; only a false result from the
            // save is reported to the user.
            String pin = (await UserDialog.Instance.PromptAsync(Messages.AddSoldadexBluetoothDeviceCustomPin)).Text;
            int patientId = this.mPersistenceManager.GetPatientSession().Id;
            bool result = this.mPersistenceManager.SaveBluetoothSoldadexDevice(patientId, this.mSelectedDevice.Name, this.deviceType, pin);

            if (!result)
            {
                UserDialog.Instance.Alert(Messages.AddSoldadexBluetoothDevicePairingDeviceFailed);
            }
        }

        private async void DevicePairedSuccesful()
        {
            // The INavigationService is resolved from the container of the running
            // PrismApplicationBase, and the navigation task is not awaited.
            await UserDialog.Instance.AlertAsync(Messages.AddSoldadexBluetoothDevicepairingDeviceSuccess);
            ((Prism.PrismApplicationBase) Xamarin.Forms.Application.Current).Container.Resolve<INavigationService>().NavigateAsync(nameof(ArchivePage));
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            async Task startScanning()
            {
                BluetoothState state = await this.mAdapter.StartScanningForDevicesAsync(this.getDeviceToScanFor());

                if (state == BluetoothState.On)
                {
                    this.State = Messages.BLUETOOTH_STATE_ON;
                }
                else
                {
                    this.State = Messages.bluetoothStateOff;
                }
            }

            // Not awaited, so OnNavigatedTo returns while the scan is still starting; any adapter
            // state other than On shows the off message.
            startScanning();
        }
    }
}
