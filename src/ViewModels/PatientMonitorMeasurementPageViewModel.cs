/*
 * Drives a live measurement screen: it finds a Bluetooth LE monitor advertising
 * Constants.ServiceUUID, connects, subscribes to its notifications and hands each non-empty byte
 * array to PatientMonitorHelper, which reports parsed packets back through the
 * IPatientMonitorCallback methods here. Parameter callbacks store the latest SpO2, ECG,
 * temperature and NIBP objects and rebuild the displayed readings through ShowAcquiredValues. Wave
 * callbacks append samples to lists that a 200 ms loop drains one sample per tick into bound
 * properties. OnNavigatedTo starts scanning, acquisition and drawing as separate background tasks;
 * OnNavigatedFrom stops a running scan, disconnects the device and cancels mCts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using LiveCapture.Helpers;
using LiveCapture.Interfaces;
using LiveCapture.Popups;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Prism.Commands;
using Prism.Navigation;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using static LiveCapture.Helpers.PatientMonitorHelper;
using Constants=LiveCapture.Helpers.Constants;
using static LiveCapture.Helpers.Constants;
using LiveCaptureCommons.Domain;
using LiveCapture.Services.ApiServices;
using System.Net.Http;
using Xamarin.Forms.Internals;
using System.Timers;

namespace LiveCapture.ViewModels
{
    /// <summary>
    /// Implements IPatientMonitorCallback so that mHelper, which is constructed with this instance,
    /// can deliver parsed data. The last-value fields and wave buffers are written from BLE
    /// notification callbacks and read by the draw loop and the display refresh.
    /// </summary>
    public class PatientMonitorMeasurementPageViewModel : ViewModelBase, INavigatedAware, IPatientMonitorCallback
    {
        /// <summary>
        /// Placeholder that ShowAcquiredValues and FinishMeasurement put into a reading field when
        /// its source object is null or not flagged valid.
        /// </summary>
        private const string InvalidValue = "- -";

        private IAdapter mBluetoothAdapter;
        private IDevice mDevice;
        private IService mService;
        /// <summary>
        /// ConnectToDeviceAsync sets both this and mWriteCharacteristic to the first characteristic
        /// of the service, so notifications and written commands go through the same characteristic
        /// object.
        /// </summary>
        private ICharacteristic mNotifyCharacteristic;
        private ICharacteristic mWriteCharacteristic;
        private bool mDeviceConnected = false;
        /// <summary>
        /// ScanLoopAsync empties this queue before each scan and, once the scan returns, connects
        /// to the first device it can dequeue; if the queue is empty the page navigates back.
        /// </summary>
        private ConcurrentQueue<IDevice> mDevices;

        private PatientMonitorHelper mHelper;
        /// <summary>
        /// Most recent parameter packets. Each stays null until the helper reports its first packet
        /// of that kind, and ShowAcquiredValues treats null like an invalid reading.
        /// </summary>
        private PMSpO2 mLastSpO2;
        private PMEcg mLastEcgParams;
        private PMTemperature mLastTemperature;
        private PMNibp mLastNibp;

        /// <summary>
        /// Sample buffers used as FIFO queues: the On...WaveReceived callbacks append at the end
        /// and the Draw...Wave methods remove from index 0.
        /// </summary>
        private List<double> mEcgWaveData;
        private List<double> mSpO2WaveData;
        private List<double> mRespWaveData;

        private string stateText;
        private string spo2;
        private string pulseRate;
        private string heartRate;
        private string st;
        private string respRate;
        private string temperature;
        private string systolic;
        private string diastolic;
        private string map;

        private bool startMeasureButtonVisible = false;
        private bool saveButtonVisible = false;

        /// <summary>
        /// Each holds the sample most recently taken from the matching buffer. SetProperty raises a
        /// change notification only when the new value differs, so a repeated sample raises none.
        /// </summary>
        private int ecgWaveCurrentValue;
        private int spO2WaveCurrentValue;
        private int respWaveCurrentValue;

        #region -- Public Properties --
        public string StateText { get => stateText; set => SetProperty(ref stateText, value); }
        public string SpO2 { get => spo2; set => SetProperty(ref spo2, value); }
        public string PulseRate { get => pulseRate; set => SetProperty(ref pulseRate, value); }
        public string HeartRate { get => heartRate; set => SetProperty(ref heartRate, value); }
        public string St { get => st; set => SetProperty(ref st, value); }
        public string RespRate { get => respRate; set => SetProperty(ref respRate, value); }
        public string Temperature { get => temperature; set => SetProperty(ref temperature, value); }
        public string Systolic { get => systolic; set => SetProperty(ref systolic, value); }
        public string Diastolic { get => diastolic; set => SetProperty(ref diastolic, value); }
        public string Map { get => map; set => SetProperty(ref map, value); }

        Color backgroundColor;
        public Color BackgroundColor { get => backgroundColor; set => SetProperty(ref backgroundColor, value); }

        public bool StartMeasureButtonVisible { get => startMeasureButtonVisible; set => SetProperty(ref startMeasureButtonVisible, value); }
        public bool SaveButtonVisible { get => saveButtonVisible; set => SetProperty(ref saveButtonVisible, value); }

        public int EcgWaveCurrentValue { get => ecgWaveCurrentValue; set => SetProperty(ref ecgWaveCurrentValue, value); }
        public int SpO2WaveCurrentValue { get => spO2WaveCurrentValue; set => SetProperty(ref spO2WaveCurrentValue, value); }
        public int RespWaveCurrentValue { get => respWaveCurrentValue; set => SetProperty(ref respWaveCurrentValue, value); }
        #endregion

        #region -- Commands --
        public DelegateCommand NibpSettingsCommand { get; }
        public DelegateCommand StartNibpCommand { get; }
        public DelegateCommand StopNibpCommand { get; }

        public DelegateCommand StartMeasureCommand { get; }

        public DelegateCommand SaveMeasurementCommand { get; }

        /// <summary>
        /// The draw loop in OnNavigatedTo calls Execute on these backing fields directly. The
        /// fields must be assigned before its first tick, 200 ms after navigation, or the loop
        /// throws.
        /// </summary>
        DelegateCommand drawECGCommand;
        public DelegateCommand DrawECGCommand { get => drawECGCommand; set => SetProperty(ref drawECGCommand, value); }

        DelegateCommand drawSpO2Command;
        public DelegateCommand DrawSpO2Command { get => drawSpO2Command; set => SetProperty(ref drawSpO2Command, value); }

        DelegateCommand drawRespCommand;
        public DelegateCommand DrawRespCommand { get => drawRespCommand; set => SetProperty(ref drawRespCommand, value); }
        #endregion

        /// <summary>
        /// Attached to the adapter's DeviceDiscovered event in OnNavigatedTo, so a device is
        /// connected as soon as the scan reports it, before StartScanningForDevicesAsync returns. A
        /// false result from ConnectToDeviceAsync overwrites StateText with DEVICE_NOT_FOUND and
        /// requests a second back navigation.
        /// </summary>
        private async void DeviceDiscovered(object sender, Plugin.BLE.Abstractions.EventArgs.DeviceEventArgs e)
        {
            StateText = "Connecting...";

            bool suitableBridedexDevice;
            try
            {
                suitableBridedexDevice = await ConnectToDeviceAsync(e.Device);
            }
            catch (Exception ex)
            {
                // A failed connection is handled like an unsuitable device.
                Debug.WriteLine($"in DeviceDiscovered(), ex = {ex}");
                suitableBridedexDevice = false;
            }

            if (suitableBridedexDevice)
            {
                IsBusy = false;
                StateText = "Connected";
                return;
            }
            else
            {
                StateText = "DEVICE_NOT_FOUND";
                IsBusy = false;
                NavigationService.GoBackAsync();
            }
        }

        private async void ScanTimeoutElapsed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets StartMeasureButtonVisible on a thread-pool thread 5 seconds after the call.
        /// </summary>
        private void StartTimerToShowStartMeasureButton()
        {
            Task.Run(async () =>
            {
                await Task.Delay(5000);
                StartMeasureButtonVisible = true;
            });
        }

        /// <summary>
        /// Gets sent when a characteristic value on the device changed = we've receive new data
        /// </summary>
        private void Characteristic_ValueUpdated(object sender, Plugin.BLE.Abstractions.EventArgs.CharacteristicUpdatedEventArgs e)
        {
            // Empty notifications are logged and dropped, so mHelper receives only non-empty
            // packets.
            if (e.Characteristic.Value.Length == 0)
            {
                Debug.WriteLine("Got empty data");
                return;
            }
            // Parsing is delegated to mHelper. It reports results through the On... callback
            // methods below.
            mHelper.ParseData(e.Characteristic.Value);
        }

        /// <summary>
        /// Rebuilds all nine reading strings from the four stored objects at once, so each
        /// parameter callback refreshes every field and not only its own. A group is shown only
        /// when its object exists and its validity check passes; otherwise every field of that
        /// group becomes InvalidValue. For example, an SpO2 packet with Spo2Valid false sets both
        /// SpO2 and PulseRate to "- -" even if PR holds a number.
        /// </summary>
        private void ShowAcquiredValues()
        {
            if ((mLastSpO2 != null) && (mLastSpO2.OxiDat.Spo2Valid))
            {
                SpO2 = mLastSpO2.OxiDat.Spo2.ToString();
                PulseRate = mLastSpO2.OxiDat.PR.ToString();
            }
            else
            {
                SpO2 = InvalidValue;
                PulseRate = InvalidValue;
            }
            // The single HRValid flag, compared with 1, gates heart rate, ST and respiration rate
            // together.
            if ((mLastEcgParams != null) && (mLastEcgParams.HRValid == 1))
            {
                HeartRate = mLastEcgParams.Heartrate.ToString();
                St = mLastEcgParams.Detect_Type.ToString();
                RespRate = mLastEcgParams.Respirate.ToString();
            }
            else
            {
                HeartRate = InvalidValue;
                St = InvalidValue;
                RespRate = InvalidValue;
            }
            if ((mLastTemperature != null) && (mLastTemperature.Valid))
            {
                // "n1" gives one decimal place with culture-specific separators, so 36.66 is shown
                // as "36.7".
                Temperature = mLastTemperature.TempGetTemp.ToString("n1");
            }
            else
            {
                Temperature = InvalidValue;
            }
            // Blood pressure is shown only when result is 0 and error is 0 or 0x11. Any other
            // error code blanks systolic, diastolic and MAP.
            if ((mLastNibp != null) && (mLastNibp.result == 0)
                    && ((mLastNibp.error == 0) || (mLastNibp.error == 0x11)))
            {
                Systolic = mLastNibp.sbp.ToString();
                Diastolic = mLastNibp.dbp.ToString();
                Map = mLastNibp.map.ToString();
            }
            else
            {
                Systolic = InvalidValue;
                Diastolic = InvalidValue;
                Map = InvalidValue;
            }
        }

        /// <summary>
        /// Handle ECG wave data reception
        /// </summary>
        public void OnECGWaveReceived(int dat)
        {
            // Appended at the end; DrawEcgWave consumes from the front at one sample per 200 ms
            // tick.
            lock (mEcgWaveData)
                mEcgWaveData.Add(dat);
        }

        /// <summary>
        /// Handle ECG parameters reception
        /// </summary>
        public void OnECGReceived(PMEcg ecg)
        {
            // Replaces the previous ECG parameters. It then refreshes every reading, not only the
            // ECG fields.
            mLastEcgParams = ecg;
            ShowAcquiredValues();
        }

        /// <summary>
        /// Handle SpO2 Wave data reception
        /// </summary>
        public void OnSpO2WaveReceived(int dat)
        {
            lock (mSpO2WaveData)
                mSpO2WaveData.Add(dat);
        }

        /// <summary>
        /// Handle SpO2 parameters reception
        /// </summary>
        public void OnSpO2Received(PMSpO2 spo2)
        {
            mLastSpO2 = spo2;
            ShowAcquiredValues();
        }

        /// <summary>
        /// Handle Temperature parameters reception
        /// </summary>
        public void OnTempReceived(PMTemperature temperature)
        {
            mLastTemperature = temperature;
            ShowAcquiredValues();
        }

        /// <summary>
        /// Handle NIBP parameters reception
        /// </summary>
        public void OnNIBPReceived(PMNibp nibp)
        {
            mLastNibp = nibp;
            ShowAcquiredValues();
        }

        /// <summary>
        /// Handle Respiation Wave data reception
        /// </summary>
        public void OnRespWaveReceived(int dat)
        {
        }

        /// <summary>
        /// The draw loop runs until the status becomes Completed, which FinishMeasurement sets.
        /// FinishMeasurement also branches on Started and WaitForNibp, and NibpNoResponseTimer sets
        /// NibpError. The field starts as NotStarted, the enum default.
        /// </summary>
        private enum AcquisitionStatus
        {
            NotStarted,
            Started,
            WaitForNibp,
            NibpError,
            Completed
        }
        private AcquisitionStatus mAcquisitionStatus;

        /// <summary>
        /// Teardown order: stop a running scan first, then disconnect and stop notifications.
        /// Exceptions from the disconnect or from StopUpdatesAsync are swallowed, so mCts is still
        /// cancelled afterwards.
        /// </summary>
        public async void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Ends this visit's draw loop and acquisition wait; OnNavigatedTo starts new ones.
            mVisitCts?.Cancel();
            if (mBluetoothAdapter != null)
            {
                // OnNavigatedTo attaches them again.
                mBluetoothAdapter.DeviceDiscovered -= DeviceDiscovered;
                mBluetoothAdapter.ScanTimeoutElapsed -= ScanTimeoutElapsed;

                if (mBluetoothAdapter.IsScanning)
                    await mBluetoothAdapter.StopScanningForDevicesAsync();

                try
                {
                    if (mDevice != null)
                        await mBluetoothAdapter.DisconnectDeviceAsync(mDevice);

                    if (mNotifyCharacteristic != null)
                        await mNotifyCharacteristic.StopUpdatesAsync();
                }
                catch
                {

                }
            }

            if (mCts == null)
                return;

            mCts?.Cancel();
        }

        /// <summary>
        /// OnNavigatedTo replaces this with a source that cancels itself 10 seconds after creation.
        /// OnNavigatedFrom can cancel it earlier.
        /// </summary>
        CancellationTokenSource mCts = new CancellationTokenSource();

        /// <summary>
        /// Cancelled when the page is left, so the tasks of one visit end with it.
        /// </summary>
        CancellationTokenSource mVisitCts;

        /// <summary>
        /// Resets per-visit state: adapter handlers, device queue, helper and wave buffers. It then
        /// starts four independent tasks: the save button after 30 s, acquisition start after 5 s,
        /// the permission, Bluetooth and scan chain after 5 s, and the draw loop. Exceptions thrown
        /// by these tasks are not caught by the surrounding try, which only covers the synchronous
        /// setup.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                IsBusy = true;
                mCts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
                mVisitCts = new CancellationTokenSource();
                var visit = mVisitCts.Token;
                // A device and characteristic of an earlier visit were disconnected on leaving.
                mDevice = null;
                mWriteCharacteristic = null;
                var mainPage = parameters.GetValue<Xamarin.Forms.Page>("PatientMonitorMeasurementPageViewModel_Page");

                StateText = AppResources.Connecting;

                mBluetoothAdapter = CrossBluetoothLE.Current.Adapter;

                mBluetoothAdapter.DeviceDiscovered += DeviceDiscovered;
                mBluetoothAdapter.ScanTimeoutElapsed += ScanTimeoutElapsed;
                mBluetoothAdapter.ScanMode = Plugin.BLE.Abstractions.Contracts.ScanMode.LowLatency;

                mDevices = new ConcurrentQueue<IDevice>();

                // The helper gets this view model as its callback target, so parsed packets arrive
                // in the On... methods.
                mHelper = new PatientMonitorHelper(this);

                mEcgWaveData = new List<double>();
                mSpO2WaveData = new List<double>();
                mRespWaveData = new List<double>();

                SaveButtonVisible = false;
                // SaveButtonVisible is set to true 30 seconds after navigation, on the main
                // thread.
                Task.Run(async () =>
                {
                    await Task.Delay(TimeSpan.FromSeconds(30));
                    Device.InvokeOnMainThreadAsync(() => SaveButtonVisible = true);
                });

                mEcgWaveData.Clear();
                mSpO2WaveData.Clear();
                mRespWaveData.Clear();

                Task.Run(async () =>
                {
                    Debug.WriteLine("in OnNavigatedTo(), starting Acquisition");
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    // The start command needs the write characteristic of the connected device.
                    while (mWriteCharacteristic == null && !visit.IsCancellationRequested)
                        await Task.Delay(200);
                    if (!visit.IsCancellationRequested)
                        await StartAcquisition();
                });

                Task.Run(async () =>
                {
                    Debug.WriteLine("in OnNavigatedTo(), starting scanning");
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    await RequestLocationPermission();
                });

                // Polls every 200 ms and takes at most one sample per wave per tick, which is 5
                // samples per second per wave. If the monitor sends more, for example 250 ECG
                // samples a second, the buffers grow by about 245 samples each second. The loop
                // ends once mAcquisitionStatus is Completed or the page is left.
                Task.Run(async () =>
                {
                    while (mAcquisitionStatus != AcquisitionStatus.Completed && !visit.IsCancellationRequested)
                    {
                        await Task.Delay(200);
                        drawECGCommand.Execute();
                        drawSpO2Command.Execute();
                        drawRespCommand.Execute();
                    }
                });
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"in OnNavigatedTo(), ex = {ex}");
            }
        }

        /// <summary>
        /// Location permission is requested before any Bluetooth work. If it is denied, an alert is
        /// shown and no scan is started.
        /// </summary>
        async Task RequestLocationPermission()
        {
            PermissionStatus status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

            if (status == PermissionStatus.Granted)
            {
                await DoAPIs();
            }
            else
            {
                await UserDialogs.Instance.AlertAsync(AppResources.LocationPermissionDenied, AppResources.Attention, AppResources.Ok);
            }
        }

        /// <summary>
        /// Ensures Bluetooth is on, then scans and connects. FinishMeasurement also calls this,
        /// which repeats the scan without asking for permission again.
        /// </summary>
        private async Task DoAPIs()
        {
            await EnableBluetooth();

            await ScanLoopAsync();
        }

        /// <summary>
        /// Does nothing when the adapter is already on. Otherwise it subscribes to StateChanged
        /// before asking the adapter to turn on. From then on, a TurningOff or Off state sets
        /// Disconnected and navigates back; other states are ignored. Each call made while
        /// Bluetooth is off adds another handler.
        /// </summary>
        async Task EnableBluetooth()
        {
            if (!CrossBluetoothLE.Current.IsOn)
            {
                CrossBluetoothLE.Current.StateChanged += async (s, state) =>
                {
                    switch (state.NewState)
                    {
                        case Plugin.BLE.Abstractions.Contracts.BluetoothState.Unknown:
                            break;
                        case Plugin.BLE.Abstractions.Contracts.BluetoothState.Unavailable:
                            break;
                        case Plugin.BLE.Abstractions.Contracts.BluetoothState.Unauthorized:
                            break;
                        case Plugin.BLE.Abstractions.Contracts.BluetoothState.TurningOn:
                        case Plugin.BLE.Abstractions.Contracts.BluetoothState.On:
                            break;
                        case Plugin.BLE.Abstractions.Contracts.BluetoothState.TurningOff:
                        case Plugin.BLE.Abstractions.Contracts.BluetoothState.Off:
                            StateText = AppResources.Disconnected;
                            await NavigationService.GoBackAsync();
                            break;
                    }
                };
                await CrossBluetoothLE.Current.Adapter.TurnOnAsync(true);
            }
        }

        async Task ScanLoopAsync()
        {
            EnableBluetooth();

            // Discards devices queued by an earlier scan, so only devices from this scan are
            // considered.
            while (mDevices.TryDequeue(out _))
            {
            }

            Debug.WriteLine("Starting a scan for devices.");
            // The scan is limited to devices advertising Constants.ServiceUUID. DeviceFilter
            // accepts every name, so the UUID is the only criterion. The await returns when the
            // scan ends, either on timeout or through StopScanningForDevicesAsync.
            await mBluetoothAdapter.StartScanningForDevicesAsync(
                serviceUuids: new[] { Constants.ServiceUUID }
                , deviceFilter: d => DeviceFilter(d.Name)
                );
            Debug.WriteLine("Scan is complete.");

            // Only the first queued device is tried. Its connect task is started but not awaited,
            // so ScanLoopAsync returns before the connection finishes and its exceptions are not
            // observed here.
            if (mDevices.TryDequeue(out var device))
            {
                _ = TaskConnectAsync(device);
            }
            // A monitor connected by DeviceDiscovered during the scan is not queued.
            else if (mDevice == null)
            {
                IsBusy = false;
                StateText = AppResources.Disconnected;
                await NavigationService.GoBackAsync();
            }
        }

        /// <summary>
        /// Stops the scan before connecting to the chosen device.
        /// </summary>
        async Task<bool> TaskConnectAsync(IDevice device)
        {
            await mBluetoothAdapter.StopScanningForDevicesAsync();

            return await ConnectToDeviceAsync(device);
        }

        /// <summary>
        /// Connects with autoConnect and forced BLE transport, looks up the service, and takes the
        /// first characteristic for both notifications and writes. It returns true and shows the
        /// start button only when that characteristic exists. All three false paths set
        /// Disconnected and navigate back. Exceptions from the adapter or service calls propagate
        /// to the caller.
        /// </summary>
        async Task<bool> ConnectToDeviceAsync(IDevice device)
        {
            StateText = AppResources.Connecting;
            //connecting to a device
            await mBluetoothAdapter.ConnectToDeviceAsync(device, new ConnectParameters(autoConnect: true, forceBleTransport: true));

            mDevice = device;
            if (mDevice != null)
            {
                //get the service
                mService = await mDevice.GetServiceAsync(Constants.ServiceUUID);
                if (mService != null)
                {
                    var characteristics = await mService.GetCharacteristicsAsync();

                    // FirstOrDefault returns null on an empty list, which skips the notification
                    // subscription.
                    mNotifyCharacteristic = characteristics.FirstOrDefault();

                    if (mNotifyCharacteristic != null)
                    {
                        // The handler is attached before StartUpdatesAsync so the first
                        // notification is not missed.
                        mNotifyCharacteristic.ValueUpdated += Characteristic_ValueUpdated;

                        await mNotifyCharacteristic.StartUpdatesAsync();


                    }
                    // Same list and same FirstOrDefault call, so this is the same object as
                    // mNotifyCharacteristic.
                    mWriteCharacteristic = characteristics.FirstOrDefault();


                    if (mWriteCharacteristic != null)
                    {
                        StateText = AppResources.Connected;
                        StartMeasureButtonVisible = true;
                        return true;
                    }
                    else
                    {
                        StateText = AppResources.Disconnected;
                        await NavigationService.GoBackAsync();
                        return false;
                    }
                }
                else
                {
                    StateText = AppResources.Disconnected;
                    await NavigationService.GoBackAsync();
                    return false;
                }
            }
            else
            {
                StateText = AppResources.Disconnected;
                await NavigationService.GoBackAsync();
                return false;
            }
        }

        /// <summary>
        /// Accepts every advertised name, including null.
        /// </summary>
        bool DeviceFilter(string localName)
        {
            return true;
        }

        // Writes command to device
        async Task<bool> writeCommandAsync(byte[] command)
        {
            // Returns the WriteAsync result unchanged. mWriteCharacteristic must already be set by
            // ConnectToDeviceAsync; otherwise this throws a NullReferenceException.
            var result = await mWriteCharacteristic.WriteAsync(command);
            if (!result)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends StartPM on a thread-pool task whose result is discarded. It then attaches a
        /// logging handler to the write characteristic, so each call adds one more handler. Because
        /// this is the notify characteristic too, those handlers log every incoming packet.
        /// </summary>
        public void TakeMeasurement()
        {
            Task.Run(async () =>
            {
                Debug.WriteLine("called WriteCommandAsync(StartPM) in TakeMeasurement()");
                var result = await writeCommandAsync(new StartPM().ToByteArray());
            });
            mWriteCharacteristic.ValueUpdated += delegate
            {
                Debug.WriteLine($"Received ${mWriteCharacteristic.Value}");
            };
        }

        /// <summary>
        /// Sends StopPM on a thread-pool task; the write result is discarded.
        /// </summary>
        public void CancelMeasurement()
        {
            //handle any notifying characteristics
            Task.Run(async () =>
            {
                Debug.WriteLine("called WriteCommandAsync(StopPM in CanceclMeasurement()");
                var result = await writeCommandAsync(new StopPM().ToByteArray());
            });
        }

        /// <summary>
        /// Fires after 120000 ms on a thread-pool thread. AutoReset is left at its default of true,
        /// so it keeps repeating until NibpNoResponseTimer or StopNibp stops it.
        /// </summary>
        private readonly System.Timers.Timer mNoResponseFromNibpTimer = new System.Timers.Timer(TimeSpan.FromMinutes(2).TotalMilliseconds);

        /// <summary>
        /// Runs on the main thread. It starts a StopPM write without awaiting it, records NibpError
        /// and stops the timer, so this handler runs once for each subscription it has.
        /// </summary>
        private async void NibpNoResponseTimer(object s, System.Timers.ElapsedEventArgs e)
        {
            Device.InvokeOnMainThreadAsync(() =>
            {
                Debug.WriteLine("called WriteCommandAsync(StopPM in NibpNoResponseTimer");
                _ = writeCommandAsync(new StopPM().ToByteArray());
                mAcquisitionStatus = AcquisitionStatus.NibpError;
                mNoResponseFromNibpTimer.Stop();

                // Whole seconds since 1970-01-01 UTC, truncated by the int cast, so 90.9 seconds
                // past the epoch logs as 90.
                var unixTimestamp = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
                Debug.WriteLine($"Called StopNibp in NibpNoResponseTimer() at {unixTimestamp}");
            });
        }

        /// <summary>
        /// Queues work on the main thread and returns at once. Only after the StartNibp write
        /// completes does it attach the timeout handler and enable the timer.
        /// </summary>
        public void TakeNibpMeasurement()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Debug.WriteLine("called WriteCommandAsync(StartNibp) in TakeNibpMeasurement()");
                await writeCommandAsync(new StartNibp().ToByteArray());

                mNoResponseFromNibpTimer.Elapsed += NibpNoResponseTimer;
                mNoResponseFromNibpTimer.Enabled = true;
            });
        }

        /// <summary>
        /// Sends StopNibp on a thread-pool task; the write result is discarded.
        /// </summary>
        public void CancelNibpMeasurement()
        {
            //handle any notifying characteristics
            Task.Run(async () =>
            {
                Debug.WriteLine("called CancelMeasurement");
                var result = await writeCommandAsync(new StopNibp().ToByteArray());
            });
        }

        /// <summary>
        /// Contains no await, so it runs synchronously and returns a completed task.
        /// TakeMeasurement needs mWriteCharacteristic to be set already, and the alert is queued to
        /// the main thread without awaiting it.
        /// </summary>
        async Task StartAcquisition()
        {
            Debug.WriteLine("in StartAcquisition()");
            IsBusy = true;
            TakeMeasurement();
            Device.BeginInvokeOnMainThread(() => UserDialogs.Instance.AlertAsync(AppResources.DisconnectFromPatientMonitor, "Attention", "Ok"));
        }

        /// <summary>
        /// Publishes the oldest sample as an int, truncating the double, then removes it. An empty
        /// buffer leaves EcgWaveCurrentValue unchanged. RemoveAt(0) shifts the remaining items, so
        /// its cost grows with the backlog.
        /// </summary>
        void DrawEcgWave()
        {
            lock (mEcgWaveData)
            {
                if (mEcgWaveData.Count == 0) return;

                var currentItem = (int)mEcgWaveData[0];
                EcgWaveCurrentValue = currentItem;

                mEcgWaveData.RemoveAt(0);
            }
        }

        void DrawSpO2Wave()
        {
            lock (mSpO2WaveData)
            {
                if (mSpO2WaveData.Count == 0) return;

                var currentItem = (int)mSpO2WaveData[0];
                SpO2WaveCurrentValue = currentItem;

                mSpO2WaveData.RemoveAt(0);
            }
        }

        void DrawRespWave()
        {
            if (mRespWaveData.Count == 0) return;

            var currentItem = (int)mRespWaveData[0];
            RespWaveCurrentValue = currentItem;

            mRespWaveData.RemoveAt(0);
        }

        void StateTimerElapsed(object s, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Assigns the backing field directly, so no change notification is raised for
        /// SaveButtonVisible. After StopPM and a new DoAPIs pass, the NIBP fields are decided on
        /// the main thread. NIBP state 0 or 2 clears them and state 1 keeps them. WaitForNibp
        /// refreshes and returns without Completed, so the draw loop keeps running. The final
        /// ShowAcquiredValues recomputes blood pressure from mLastNibp, so cleared fields stay "-
        /// -" only if mLastNibp fails its own checks.
        /// </summary>
        private async void FinishMeasurement()
        {
            saveButtonVisible = false;

            Task.Run(async () => await writeCommandAsync(new StopPM().ToByteArray()));

            await DoAPIs();

            Device.BeginInvokeOnMainThread(async () =>
            {
                if ((mAcquisitionStatus == AcquisitionStatus.Started) || (mLastNibp != null))
                {
                    if (mLastNibp != null)
                    {
                        switch (mLastNibp.state)
                        {
                            case 0:
                                Systolic = InvalidValue;
                                Diastolic = InvalidValue;
                                Map = InvalidValue;
                                break;
                            case 1:
                                break;
                            case 2:
                                Systolic = InvalidValue;
                                Diastolic = InvalidValue;
                                Map = InvalidValue;
                                break;
                        }
                    }
                    else
                    {
                        Systolic = InvalidValue;
                        Diastolic = InvalidValue;
                        Map = InvalidValue;
                    }
                }
                else if (mAcquisitionStatus == AcquisitionStatus.WaitForNibp)
                {
                    ShowAcquiredValues();
                    return;
                }
                else
                {
                    Systolic = InvalidValue;
                    Diastolic = InvalidValue;
                    Map = InvalidValue;
                    await mWriteCharacteristic.WriteAsync(new StopPM().ToByteArray());
                }

                mAcquisitionStatus = AcquisitionStatus.Completed;
                ShowAcquiredValues();
            });
        }

        /// <summary>
        /// TakeMeasurement queues its StartPM write on a separate task, and the 100 ms sleep is
        /// meant to let that write go out first.
        /// </summary>
        private async void StartMeasurement()
        {
            await Task.Run(() =>
            {
                // Give BLE 100 msec to send the command

                Debug.WriteLine("called TakeMeasurement() in PatientMonitorMeasurementPageViewModel.SaveMeasurement()");
                TakeMeasurement();

                Thread.Sleep(100);
                Debug.WriteLine("called GetStatePM() in PatientMonitorMeasurementPageViewModel.SaveMeasurement()");
                // The GetStatePM write is started without awaiting it, so the task ends as soon as
                // the write is issued and its result is ignored.
                mWriteCharacteristic.WriteAsync(new GetStatePM().ToByteArray());
            });
        }

        /// <summary>
        /// TakeNibpMeasurement only queues its work, so the Stop and Enabled = true below run
        /// before its StartNibp write. Stopping first restarts the 2-minute countdown from this
        /// moment.
        /// </summary>
        void StartNibp()
        {
            IsBusy = true;
            StateText = AppResources.Disconnecting;

            mNoResponseFromNibpTimer.Elapsed -= NibpNoResponseTimer;

            TakeNibpMeasurement();

            mNoResponseFromNibpTimer.Stop();

            mNoResponseFromNibpTimer.Elapsed += NibpNoResponseTimer;
            mNoResponseFromNibpTimer.Enabled = true;
        }

        /// <summary>
        /// The timeout handler is removed and the timer stopped before StopNibp is sent, so no
        /// StopPM timeout fires after a manual stop.
        /// </summary>
        void StopNibp()
        {
            IsBusy = true;
            StateText = AppResources.Disconnecting;

            mNoResponseFromNibpTimer.Elapsed -= NibpNoResponseTimer;

            mNoResponseFromNibpTimer.Stop();

            CancelNibpMeasurement();
        }

        /// <summary>
        /// Max and Min throw InvalidOperationException on an empty List&lt;double&gt;, so all three
        /// buffers must hold at least one sample when this is called.
        /// </summary>
        void LogWaveRanges()
        {
            Debug.WriteLine($"Max ECG value is {mEcgWaveData.Max()}");
            Debug.WriteLine($"Min ECG value is {mEcgWaveData.Min()}");

            Debug.WriteLine($"Max SpO2 value is {mSpO2WaveData.Max()}");
            Debug.WriteLine($"Min SpO2 value is {mSpO2WaveData.Min()}");

            Debug.WriteLine($"Max Respiration value is {mRespWaveData.Max()}");
            Debug.WriteLine($"Min Respiration value is {mRespWaveData.Min()}");
        }
    }
}
