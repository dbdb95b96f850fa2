/*
 * Lists nearby Bluetooth ECG devices and runs the capture for the one the user picks. Each visit
 * to the page restarts discovery: the list is cleared, Bluetooth is enabled if needed, and this
 * object is passed as the callback that receives OnDeviceFound. Selecting a device stops
 * discovery, obtains location permission and connects through the Bluetooth service. For the base
 * class's capture sequence, InitAsync fetches the service, AcquireDataAsync reads the data on a
 * worker thread and ClearAsync closes the connection. The start and stop hooks do nothing here.
 * Demo mode skips service initialization and connection closing.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using LiveCapture.Interfaces;
using LiveCaptureCommons.Bluetooth;
using Prism.Navigation;
using Xamarin.Essentials;

namespace LiveCapture.ViewModels
{
    public class EcgBluetoothPageViewModel : EcgBaseViewModel, INavigatedAware, IBluetoothEcgCallback,
        IEcgProtocol
    {
        private bool progressBarVisible;
        private BTDevice selectedDevice;
        private ObservableCollection<BTDevice> devices;
        private IBluetoothEcgService mBluetoothService;
        /// <summary>
        /// Static, so a single lock object is shared by all instances.
        /// </summary>
        private static readonly object collectionLock = new object();

        public bool ProgressBarVisible
        {
            set => SetProperty(ref progressBarVisible, value);
        }

        public BTDevice SelectedDevice
        {
            set => SetProperty(ref selectedDevice, value);
        }

        public ObservableCollection<BTDevice> Devices
        {
            private set => SetProperty(ref devices, value);
        }

        protected override IEcgProtocol EcgProtocol => this;
        public void OnDeviceFound(BTDevice device)
        {
            // Devices with no name are ignored. A device already in the list, by BTDevice's
            // equality, is not added again; the check is made under the lock, as callbacks can
            // come on several threads.
            if (device.Name != null)
                lock (collectionLock)
                {
                    if (!devices.Contains(device))
                        devices.Add(device);
                }
        }

        public void OnDiscoveryFinished()
        {
        }

        public async void OnNavigatedFrom(INavigationParameters parameters)
        {
            try
            {
                // Discovery stops when the user leaves the page. A failure is shown as an alert,
                // with the exception message used as a resource key.
                await mBluetoothService.StopDiscoveryAsync();
            }
            catch (Exception exception)
            {
                await Utils.ShowAlert(Utils.Resources.GetString(exception.Message));
            }
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Any running discovery is stopped first, so each visit starts a fresh scan.
                await mBluetoothService.StopDiscoveryAsync();
                await StartDiscoveryDevicesAsync();
            }
            catch (Exception exception)
            {
                await Utils.ShowAlert(Utils.Resources.GetString(exception.Message));
            }
        }

        private async void InitSelectDeviceCommand()
        {
            // Without a selection, nothing happens and the progress bar stays hidden.
            if (selectedDevice == null) return;

            ProgressBarVisible = true;

            try
            {
                await mBluetoothService.StopDiscoveryAsync();

                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                // Location permission is requested only if it is not already granted. If it is
                // refused, an alert is shown and no connection is attempted.
                if (status == PermissionStatus.Granted || await Permissions.RequestAsync<Permissions.LocationWhenInUse>() ==
                    PermissionStatus.Granted)
                {
                    // selectedDevice is read once before the await, so a later change of selection
                    // does not change which device is connected.
                    var device = selectedDevice;
                    await BluetoothServiceProvider.GetBluetoothService().ConnectToDeviceAsync(device);
                }
                else
                {
                    await Utils.ShowAlert(Utils.Resources.GetString("ErrorShareLocationPermission"));
                }
            }
            catch (Exception exception)
            {
                // As on navigation, the exception message is used as a resource key.
                await Utils.ShowAlert(Utils.Resources.GetString(exception.Message));
            }
            finally
            {
                // The progress bar is hidden even when connecting throws.
                ProgressBarVisible = false;
            }
        }

        protected override async Task StartDiscoveryDevicesAsync()
        {
            devices.Clear();
            
            // If Bluetooth is off, the user is asked to enable it. A refused request throws with
            // the resource key name, and OnNavigatedTo turns that into an alert.
            if (!await mBluetoothService.IsBluetoothEnabledAsync() &&
                !await mBluetoothService.RequestEnableBluetoothAsync())
            {
                throw new InvalidOperationException(nameof(LiveCaptureCommons.Localization.Resources
                    .ErrorRequestBluetoothEnable));
            }

            // If Bluetooth is still off after the request, a different key is thrown.
            if (!await mBluetoothService.IsBluetoothEnabledAsync())
                throw new InvalidOperationException(nameof(LiveCaptureCommons.Localization.Resources
                    .ErrorCannotBluetoothEnable));

            await mBluetoothService.StartDiscoveryAsync(this);
        }

        protected override async Task<byte[]> AcquireDataAsync(CancellationTokenSource cancellationTokenSource)
        {
            byte[] data = null;

            // GetData is a synchronous call, so it runs on a thread-pool thread and the caller is
            // not blocked.
            await Task.Run(() => data = mBluetoothService.GetData());

            return data;
        }

        protected override async Task InitAsync()
        {
            mBluetoothService = BluetoothServiceProvider.GetBluetoothService();

            if (!Utils.IsDemoMode) await mBluetoothService.InitAsync();
        }

        // Close the connection
        protected override async Task ClearAsync()
        {
            // Detach runs before the connection is closed, in demo mode as well.
            Detach();

            if (!Utils.IsDemoMode) await mBluetoothService.CloseConnectionAsync();
        }

        /// <summary>
        /// This transport needs no start or stop command, so both hooks return completed tasks.
        /// </summary>
        protected override Task OptionalStartCommandAsync()
        {
            return Task.CompletedTask;
        }

        protected override Task OptionalStopCommandAsync()
        {
            return Task.CompletedTask;
        }
    }
}
