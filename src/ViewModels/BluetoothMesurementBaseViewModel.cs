/*
 * Holds the bindable state of a Bluetooth measurement page and the connection handling shared with
 * its subclass. mAdapter_DeviceAdvertised queues advertised devices by Id. When the discovery
 * timer fires, DeviceDiscovertyTimer_Elapsed stops scanning and tries each queued device in turn.
 * It connects the device, checks it with CheckDeviceAsync under a one-second timeout, and adopts
 * the first accepted one before calling InitServiceAndCharacteristicAsync. Parsed readings from
 * the subclass feed ShowProgress and ShowValues, and FinishMeasurement stores the final values and
 * closes the connection. Save then uploads those values and reports the outcome in a popup.
 */
using LiveCapture.Utility;
using LiveCapture.Utility.Bluetooth;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using Prism.AppModel;
using Prism.Commands;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using LiveCapture.Views;
using LiveCaptureCommons.Domain;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

using Timer = System.Timers.Timer;

namespace LiveCapture.ViewModels
{
    /// <summary>
    /// Base view model for page BluetoothMeasurement.
    /// </summary>
    public abstract partial class BluetoothMesurementBaseViewModel : BaseMeasurementViewModel, IPageLifecycleAware
    {
        private Measurement measurement;
        private bool showMeasurementResult;
        private double progress;
        private int duration;
        private string firstValue;
        private string secondValue;
        private string progressState;
        /// <summary>
        /// Final values handed over by FinishMeasurement; Save passes them to the report upload, so
        /// they stay null until a measurement has finished.
        /// </summary>
        protected Dictionary<MeasurementType, decimal> mMeasurementValues;
        /// <summary>
        /// The subclass's OnConnectionClosed reads this to decide whether a relayed system
        /// connection event should close the device connection.
        /// </summary>
        protected bool mCloseConnectionOnDisappearing;
        /// <summary>
        /// The parser's Begin flag marks that the first progress update has arrived. Its Done flag
        /// makes FinishMeasurement run only once and suppresses the subclass's parser error alert
        /// after completion.
        /// </summary>
        protected BluetoothParser mBluetoothParser;
        protected IAdapter mBluetoothAdapter;
        protected IDevice mDevice;
        protected IService mService;
        protected ICharacteristic mCharacteristic;
        /// <summary>
        /// The subclass writes ping responses to mCharacteristic when it is set and falls back to
        /// this characteristic otherwise.
        /// </summary>
        protected ICharacteristic si;
        /// <summary>
        /// Set to true when a device is adopted, either an already connected device reused by the
        /// subclass's Init or a device accepted in the discovery loop.
        /// </summary>
        protected bool mDeviceConnected;

        /// <summary>
        /// Created lazily by StartDeviceDiscoverTimer with the default System.Timers.Timer
        /// interval, firing once per Start so passes never overlap; its Elapsed handler runs on a
        /// thread-pool thread.
        /// </summary>
        private Timer mDeviceDiscovertyTimer;
        /// <summary>
        /// Filled by mAdapter_DeviceAdvertised and drained by DeviceDiscovertyTimer_Elapsed on the
        /// timer thread, hence the concurrent queue.
        /// </summary>
        private ConcurrentQueue<IDevice> mDevices;

        public DateTime MeasurementDate
        {
            get
            {
                // Requires Measurement to be set; the value comes straight from the measurement's
                // In field.
                return measurement.In;
            }
        }
        public Measurement Measurement
        {
            get { return measurement; }
            set { SetProperty(ref measurement, value); }
        }
        public bool ShowMeasurementResult
        {
            get { return showMeasurementResult; }
            set { SetProperty(ref showMeasurementResult, value); }
        }
        public double Progress
        {
            get { return progress; }
            set { SetProperty(ref progress, value); }
        }
        public int Duration
        {
            get { return duration; }
            set { SetProperty(ref duration, value); }
        }
        public string FirstValue
        {
            get { return firstValue; }
            set { SetProperty(ref firstValue, value); }
        }
        public string SecondValue
        {
            get { return secondValue; }
            set { SetProperty(ref secondValue, value); }
        }
        public string ProgressState
        {
            get { return progressState; }
            set { SetProperty(ref progressState, value); }
        }
        public Color ProgressStateColor
        {
            // Derived from the measurement's rolling state; falls back to Transparent while no
            // measurement is assigned.
            get { return (Color)(Measurement?.RollingState().Color() ?? Color.Transparent); }
            set
            {
                if (Measurement == null)
                    return;

                RollingStates rollingState = value.GetRollingStateFromColor();
            }
        }

        /// <summary>
        /// Relays the platform adapter's SystemPDMChanged event through OnSystemConnectionClosed
        /// while the page is between OnAppearing and OnDisappearing.
        /// </summary>
        protected event EventHandler ConnectionClosed;
        public DelegateCommand SaveMeasurementCommand { get; }

        protected abstract void Characteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e);

        /// <summary>
        /// Checks the device by its discovered services. A similar impelemtation can be found in the function InitServiceAndCharacteristicAsync.
        /// </summary>
        protected abstract Task<bool> CheckDeviceAsync(IDevice device);

        /// <summary>
        /// Initializes the ParticularCharacteristic instance for the given device and stores it in the mChacteristic variable.
        /// This method will be called from the <see cref="BluetoothMeasurementViewModel"/> instance after the connected  mDevice has been set.
        /// </summary>
        protected abstract Task<bool> InitServiceAndCharacteristicAsync();

        /// <summary>
        /// Creates the timer and the device queue on first use and reuses them afterwards, so
        /// repeated calls never attach a second Elapsed handler.
        /// </summary>
        private void StartDeviceDiscoverTimer()
        {
            if (mDeviceDiscovertyTimer == null)
            {
                mDeviceDiscovertyTimer = new System.Timers.Timer { AutoReset = false };
                mDeviceDiscovertyTimer.Elapsed += (sender, e) => DeviceDiscovertyTimer_Elapsed();
            }

            if (mDevices == null)
                mDevices = new ConcurrentQueue<IDevice>();

            mDeviceDiscovertyTimer.Start();
        }

        private void StopDeviceDiscoverTimer()
        {
            if (mDeviceDiscovertyTimer != null)
            {
                mDeviceDiscovertyTimer.Stop();
            }
        }

        /// <summary>
        /// Progress is a percentage and duration is in seconds. For example, progress 25 with
        /// duration 120 gives 120 * (1 - 0.25) = 90 seconds left, shown as "1:30". Dividing by
        /// 100.0 keeps the integer progress from truncating to zero.
        /// </summary>
        protected void ShowProgress(int progress, int duration)
        {
            // On the first progress update the result area is made visible once and Begin is set,
            // so later updates skip this block.
            if (!mBluetoothParser.Begin)
            {
                if (ShowMeasurementResult == false)
                    ShowMeasurementResult = true;

                mBluetoothParser.Begin = true;
            }

            Duration = duration;
            Progress = progress;

            var secondsLeft = (int)(duration * (1d - (progress / 100.0)));

            // A progress of 100 or more gives zero or negative seconds, which are shown as "0:00".
            // TimeSpan.Minutes excludes whole hours, so 3700 seconds would show as "1:40".
            if (secondsLeft > 0)
            {
                var totalSpan = TimeSpan.FromSeconds(secondsLeft);
                var minutes = totalSpan.Minutes;
                var seconds = totalSpan.Seconds;

                ProgressState = $"{minutes}:{seconds:D2}";
            }
            else
            {
                ProgressState = "0:00";
            }
        }

        protected void ShowValues(string value1, string value2)
        {
            FirstValue = value1;
            SecondValue = value2;
        }

        protected void FinishMeasurement(Dictionary<MeasurementType, decimal> values)
        {
            // The Done guard makes repeated completion packets from the device no-ops after the
            // first one.
            if (!mBluetoothParser.Done)
            {
                Debug.Log("BluetoothMesurementBaseViewModel -> FinishMeasurement");

                SoundManager.
                    Instance.
                    StopPlayingSound();

                // Calling OnDisappearing stops sounds and the discovery timer and unsubscribes
                // from system connection events. No further readings or relayed events are then
                // handled for this measurement.
                OnDisappearing();
                SaveMeasurementCommand?.RaiseCanExecuteChanged();
                mBluetoothParser.Done = true;
                // The values are stored before the connection closes, so Save can upload them
                // after the device is gone.
                mMeasurementValues = values;
                CloseDeviceConnection();
            }
        }

        /// <summary>
        /// Declared async void, so callers continue before the disconnect finishes. It acts when
        /// mDevice is connected or the adapter reports any connected device. If mDevice is null, it
        /// takes the first connected device instead and returns when there is none.
        /// </summary>
        public async void CloseDeviceConnection()
        {
            var deviceStateConnected = mDevice != null && mDevice.State.Equals(DeviceState.Connected);
            var adapterConnected = mBluetoothAdapter.ConnectedDevices.Any();
            Debug.Log($"BluetoothMesurementBaseViewModel -> CloseDeviceConnection | mDevice is connected '{deviceStateConnected}' | ConnectedDevices available '{adapterConnected}'");

            if (deviceStateConnected || adapterConnected)
            {
                if (mDevice == null)
                {
                    mDevice = mBluetoothAdapter.ConnectedDevices.FirstOrDefault();

                    if (mDevice == null)
                    {
                        return;
                    }
                }

                // Removes the Characteristic_ValueUpdated handler from every indicating or
                // notifying characteristic of the current service before disconnecting. Without
                // this step, late packets could still reach the parser.
                if (mService != null)
                {
                    var characteristics = await mService.GetCharacteristicsAsync();

                    foreach (var characteristic in characteristics)
                    {
                        if (characteristic.Properties.HasFlag(CharacteristicPropertyType.Indicate))
                            await DisableCharacteristicValueUpdateAsync(characteristic, Characteristic_ValueUpdated);
                        if (characteristic.Properties.HasFlag(CharacteristicPropertyType.Notify))
                            await DisableCharacteristicNotificationsAsync(characteristic, Characteristic_ValueUpdated);
                    }
                }

                await mBluetoothAdapter.DisconnectDeviceAsync(mDevice);
            }
        }

        private void ShowMeasurement()
        {
        }

        private async void Save()
        {
            // Fix staging issue: Saving has to be done on UI
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                // The loading popup is pushed on the main thread before the upload starts and is
                // popped again once the upload returns.
                PopupNavigation.Instance.PushAsync(new LoadingPopupPage());
            });
            
            bool success;

            // Box devices go through InitiateReportOnBox and all others through InitiateReport.
            // Both receive an empty list as the second argument and the values stored by
            // FinishMeasurement.
            if (Measurement.Devicebox)
            {
                success = await mEcgManager.InitiateReportOnBox(Measurement, new List<Measurement>(), mMeasurementValues);
            }
            else
            {
                // Types and Structure of mMeasurementValues (i.e. decimal) and InitiateReport (i.e. MeasurementValues) must fit
                success = await mEcgManager.InitiateReport(Measurement, new List<Measurement>(), mMeasurementValues);
            }

            
            var message = success ? Strings.UPLOADED : Strings.UPLOAD_FAILED;
            var imageSource = success ? "Success.png" : "Error.png";
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                PopupNavigation.Instance.PopAsync();
                // The result popup shows the upload success or failure. Its callback navigates
                // back on the main thread, which ends the page.
                PopupNavigation.Instance.PushAsync(new PopupMessagePage(message, imageSource, (x) =>
                {
                    Device.BeginInvokeOnMainThread(async () => await NavigationService.GoBackAsync());
                }));
            });
        }

        public void OnAppearing()
        {
            // This subscription is paired with the unsubscribe in OnDisappearing, so the handler
            // is attached only while the page is visible.
            DependencyService.Get<IBluetoothAdapterDelegate>().SystemPDMChanged += OnSystemConnectionClosed;
        }

        public void OnDisappearing()
        {
            SoundManager.
                    Instance.
                    StopPlayingSound();

            StopDeviceDiscoverTimer();
            DependencyService.Get<IBluetoothAdapterDelegate>().SystemPDMChanged -= OnSystemConnectionClosed;
        }

        private void OnSystemConnectionClosed(object sender, EventArgs e)
        {
            ConnectionClosed?.Invoke(sender, e);
        }

        private async void DeviceDiscovertyTimer_Elapsed()
        {
            // Scanning is stopped first so that connecting to queued devices does not compete with
            // an active scan.
            await mBluetoothAdapter.StopScanningForDevicesAsync();
            Debug.Log("BluetoothMesurementBaseViewModel -> DeviceDiscovertyTimer_Elapsed");

            while (true)
            {
                IDevice device;
                var success = mDevices.TryDequeue(out device);

                if (!success)
                {
                    break;
                }

                // Devices that are already connected are skipped here. The subclass's Init handles
                // reuse of connected devices separately.
                if (device.State == Plugin.BLE.Abstractions.DeviceState.Connected)
                {
                    Debug.Log($"BluetoothMesurementBaseViewModel -> DeviceDiscovertyTimer_Elapsed | Device already connected: {device.Name}");
                    continue;
                }

                Debug.Log($"BluetoothMesurementBaseViewModel -> DeviceDiscovertyTimer_Elapsed | Try to connect to: {device.Name}");

                try
                {
                    var connectParameters = new ConnectParameters(forceBleTransport: true);
                    await mBluetoothAdapter.ConnectToDeviceAsync(device, connectParameters);
                }
                catch (Exception e)
                {
                    // Only DeviceConnectionException is treated as a per-device failure that moves
                    // on to the next queued device; other exceptions are rethrown.
                    if (!(e is DeviceConnectionException))
                        throw e;

                    Debug.Log($"BluetoothMesurementBaseViewModel -> DeviceDiscovertyTimer_Elapsed | Connect to device '{device.Name}' failed. {e.Message}\n{e.StackTrace}");
                    continue;
                }

                var timedOut = false;
                var seconds = 5;

                // Per-device timeout timer that fires once, one second after it starts. Its
                // handler unsubscribes itself, disposes the timer and sets timedOut. It then tears
                // down notifications, disposes the service and disconnects the device.
                var timeoutTimer = new System.Timers.Timer(1000);
                var cancellationTokenSource = new CancellationTokenSource();

                async void discoveryTimeout(object s, ElapsedEventArgs e)
                {
                    timeoutTimer.Elapsed -= discoveryTimeout;
                    timeoutTimer.Dispose();
                    timedOut = true;
                    cancellationTokenSource.Cancel();

                    await DisableCharacteristicNotificationsAsync(mCharacteristic, Characteristic_ValueUpdated);
                    await mService.DisposeAsync();

                    await mBluetoothAdapter.DisconnectDeviceAsync(device);
                }
                timeoutTimer.Elapsed += discoveryTimeout;
                timeoutTimer.Start();

                // The check runs while the timeout counts; a rejected device goes on at once.
                var checkDevice = CheckDeviceAsync(device);

                while (!checkDevice.IsCompleted && !cancellationTokenSource.IsCancellationRequested && seconds > 0)
                    await Task.Delay(100);

                var connected = checkDevice.IsCompleted && await checkDevice;
                Debug.Log($"BluetoothMesurementBaseViewModel -> DeviceDiscovertyTimer_Elapsed | Check device '{device.Name}': {connected}");

                // When the timeout has already fired, the device has been torn down and the loop
                // moves on to the next queued device.
                if (timedOut)
                {
                    continue;
                }

                // The check finished before the timeout, so the timeout timer is detached and
                // disposed, and it cannot later disconnect an accepted device. The discovery timer
                // is stopped so that no new pass starts while this device is handled.
                cancellationTokenSource.Cancel();
                timeoutTimer.Elapsed -= discoveryTimeout;
                timeoutTimer.Stop();
                timeoutTimer.Dispose();

                mDeviceDiscovertyTimer.Stop();

                // The accepted device becomes mDevice, the subclass sets up the service and
                // characteristic, and the loop ends. Any remaining queued devices are left
                // untouched.
                if (connected)
                {
                    mDevice = device;
                    mDeviceConnected = true;

                    var result = await InitServiceAndCharacteristicAsync();
                    Debug.Log($"BluetoothMesurementBaseViewModel -> DeviceDiscovertyTimer_Elapsed | Init Service and Characteristic: {result}");

                    break;
                }

                // A rejected device is disconnected. The discovery timer is restarted if more
                // devices are queued, and this pass ends so that the next one takes them in turn.
                await mBluetoothAdapter.DisconnectDeviceAsync(device);

                if (mDevices.Count > 0)
                {
                    mDeviceDiscovertyTimer.Start();
                    break;
                }
            }
        }

        private void mAdapter_DeviceAdvertised(object sender, DeviceEventArgs e)
        {
            if (mDevices == null)
                mDevices = new ConcurrentQueue<IDevice>();

            // Devices are deduplicated by Id so repeated advertisements of one device queue it
            // only once. Any enumerates a snapshot of the concurrent queue.
            if (!mDevices.Any(device => device.Id.Equals(e.Device.Id)))
                mDevices.Enqueue(e.Device);
        }
    }
}
