/*
 * Lets the user find nearby Bluetooth recorders and start a recording on one of them. A search
 * replaces the device list with the devices whose names match the filter. Choosing a device starts
 * a background sequence on the shared helper: pair if needed, connect, send the start command, and
 * wait up to ten seconds for a reply. A non-empty reply raises StartRecordingCompleted; otherwise
 * an escape command is sent. The connection is closed after every attempt, and user messages are
 * marshaled to the UI thread.
 */
using LiveCapture.Helpers;
using LiveCapture.Utility;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace LiveCapture.ViewModel
{
    public class StartRecordingViewModel : BaseViewModel
    {

        public event EventHandler StartRecordingCompleted;

        private ObservableCollection<BluetoothDevice> bluetoothDevices;
        public ObservableCollection<BluetoothDevice> BluetoothDevices
        {
            get { return bluetoothDevices; }
            set { SetField(ref bluetoothDevices, value); }
        }

        private Command searchBluetoothDevicesCommand;
        public Command SearchBluetoothDevicesCommand
        {
            get
            {
                // The predicate is null, so a search can run again on every invocation.
                return searchBluetoothDevicesCommand ??
                  (searchBluetoothDevicesCommand = new Command(null, async obj => { await SearchBluetoothDevicesAsync(); }));
            }
        }

        private BluetoothDevice selectedBluetoothDevice;
        public BluetoothDevice SelectedBluetoothDevice
        {
            get { return selectedBluetoothDevice; }
            set
            {
                SetField(ref selectedBluetoothDevice, value);
                if (selectedBluetoothDevice is null)
                {
                    return;
                }
                // Not awaited. Only the part before Task.Run runs here, and errors are handled
                // inside ConnectToBluetoothDevice.
                ConnectToBluetoothDevice(selectedBluetoothDevice);
                // Clears the selection at once so that picking the same entry again changes the
                // value and starts a new attempt. The nested call stops at the null check.
                SelectedBluetoothDevice = null;
            }
        }

        BluetoothHelper mBluetoothHelper;

        public StartRecordingViewModel()
        {
            // A single helper serves both searches and connections for the life of the view model.
            mBluetoothHelper = new BluetoothHelper();
        }

        private async Task SearchBluetoothDevicesAsync()
        {
            Logger.Info("Enter");

            try
            {
                IsLoading = true;

                // A new empty list is assigned before searching, so earlier results disappear at
                // once and a failed search leaves the list empty.
                BluetoothDevices = new ObservableCollection<BluetoothDevice>();

                // Only devices whose name contains "ABX", case-insensitively, are listed; a device
                // with no name is skipped.
                var devices = await mBluetoothHelper.GetDevicesAsync(device => device.Name?.ToUpperInvariant().Contains("ABX") == true);
                BluetoothDevices.AddRange(devices);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                ShowMessageBoxOnUiThread(Properties.Resources.GenericError, Properties.Resources.Attention);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task ConnectToBluetoothDevice(BluetoothDevice device)
        {
            Logger.Debug("Selected bluetooth device: {0}", device.Name);

            try
            {
                IsLoading = true;

                // The blocking pair, connect and send calls run on the thread pool, which is why
                // the messages inside go through ShowMessageBoxOnUiThread.
                await Task.Run(async () =>
                {
                    if (!device.Paired)
                    {
                        Logger.Info($"Device '{device.Name}' not paired!");

                        // The pairing result is only logged. A failed pairing shows up as a failed
                        // connection below.
                        var paired = mBluetoothHelper.PairDevice(device, "0000");

                        Logger.Debug("Device '{0}' was paired: {1}", device.Name, paired);
                    }

                    var connected = mBluetoothHelper.ConnectToDevice(device);

                    if (!connected)
                    {
                        ShowMessageBoxOnUiThread(Properties.Resources.UnableConnectToBluetoothDevice, Properties.Resources.Attention);
                        this.SelectedBluetoothDevice = null;
                        return;
                    }

                    Logger.Debug("Connected: {0}", connected);

                    // send the registration start command
                    mBluetoothHelper.SendCommand(Encoding.UTF8.GetBytes("a"));

                    this.LoadingText = Properties.Resources.VerificationStartup;

                    // Create a cancellation token after 10 secs
                    var cts = new CancellationTokenSource();
                    cts.CancelAfter(TimeSpan.FromSeconds(10));

                    // read result from device
                    var result = await mBluetoothHelper.ReadDataAsync(cts.Token);

                    // Any non-empty reply counts as a successful start, and its content is not
                    // inspected.
                    if (result.Count > 0)
                    {
                        ShowMessageBoxOnUiThread(Properties.Resources.RegistrationStarted, "");
                        FireStartRecordingCompleted();
                    }
                    else
                    {
                        // send the escape command to leaves command line mode on console and restarts app 
                        mBluetoothHelper.SendCommand(Encoding.UTF8.GetBytes("esc"));

                        ShowMessageBoxOnUiThread(Properties.Resources.StartRecordingFailed, Properties.Resources.Attention);
                    }
                });
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                MessageBox.Show(Properties.Resources.GenericError, Properties.Resources.Attention);
            }
            finally
            {
                // Also when the connection failed or something above threw.
                mBluetoothHelper.CloseAndClean();
                // Runs on every path once the background work ends, so each attempt starts from a
                // closed connection.
                this.IsLoading = false;
            }
        }

        private void FireStartRecordingCompleted()
        {
            StartRecordingCompleted?.Invoke(this, new EventArgs());
        }

        private void ShowMessageBoxOnUiThread(string text, string title)
        {
            // Dispatcher.Invoke is synchronous, so the background sequence waits until the message
            // box is dismissed. For example, StartRecordingCompleted fires only after the user
            // closes the success message.
            Application.Current.Dispatcher.Invoke(() => MessageBox.Show(text, title));
        }
    }
}
