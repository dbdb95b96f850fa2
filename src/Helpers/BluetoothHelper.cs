/*
 * Wraps one BluetoothClient, created in the constructor and shared by every instance method, so
 * callers go in order: discover and filter devices, pair with a PIN, connect, send commands, read
 * until cancelled, then close. Addresses travel between steps as bytes in BluetoothDevice and are
 * rebuilt into BluetoothAddress for pairing and connecting. Discovery and reading run on
 * thread-pool tasks because both block.
 */
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace LiveCapture.Helpers
{
    public class BluetoothHelper
    {
        private BluetoothClient mClient;

        public BluetoothHelper()
        {
            Init();
        }

        private void Init()
        {
            Logger.Info("Enter");
            var radios = BluetoothRadio.Default;
            mClient = new BluetoothClient();
        }

        public static bool CheckBluetoothStatus()
        {
            if (BluetoothRadio.Default == null)
            {
                return false;
            }
            else
            {
                // Besides reporting whether a primary radio exists, this check switches that radio
                // to connectable mode.
                BluetoothRadio.Default.Mode = RadioMode.Connectable;
                return true;
            }
        }

        public async Task<List<BluetoothDevice>> GetDevicesAsync(Func<BluetoothDevice, bool> filterFunc)
        {
            Logger.Info("Enter");
            //Get list of availabe bluetooth devices
            return await Task.Run(()=> 
            {
                var ret = new List<BluetoothDevice>();
                // DiscoverDevices blocks until the inquiry ends, so it runs inside Task.Run, and
                // filterFunc is called on that worker thread.
                var deviceList = mClient.DiscoverDevices().ToArray();
                for (int i = 0; i < deviceList.Length; i++)
                {
                    // Paired mirrors the stack's Authenticated flag.
                    var device = new BluetoothDevice() { Name = deviceList[i].DeviceName, Address = deviceList[i].DeviceAddress.ToByteArray(), Paired = deviceList[i].Authenticated };
                    var result = filterFunc.Invoke(device);
                    Logger.Debug("Result of filter function: {0}", result);
                    if (result) ret.Add(device);
                }
                return ret;
            });
        }

        public bool PairDevice(BluetoothDevice device, string pin)
        {
            Logger.Info("Enter");
            Logger.Debug("Device {0}", device.Name);
            return BluetoothSecurity.PairRequest(new BluetoothAddress(device.Address), pin);
        }

        public bool ConnectToDevice(BluetoothDevice device)
        {
            Logger.Info("Enter");
            try
            {
                // The GUID is the standard Serial Port Profile service class ID; any failure is
                // logged and returned as false rather than thrown.
                var endpoint = new BluetoothEndPoint(new BluetoothAddress(device.Address), new Guid("00001101-0000-1000-8000-00805f9b34fb"));
                mClient.Connect(endpoint);
                return mClient.Connected;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "");
                return false;
            }            
        }

        public void SendCommand(byte[] buffer)
        {
            Logger.Info("Enter");
            NetworkStream stream = mClient.GetStream();
            if (mClient.Connected && stream != null)
            {
                stream.Write(buffer, 0, buffer.Length);
                stream.Flush();
            }
        }

        public Task<List<byte>> ReadDataAsync(CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                Logger.Info("Enter");
                NetworkStream stream = mClient.GetStream();
                byte[] buffer = new byte[64];
                List<byte> bufferList = new List<byte>();
                // Cancellation is checked only between reads, so a Read waiting for data keeps the
                // loop alive until bytes arrive.
                while (!cancellationToken.IsCancellationRequested)
                {
                    var amount = stream.Read(buffer, 0, buffer.Length);
                    // A read of exactly one byte 'A' is the start-command reply and is dropped,
                    // but an 'A' inside a longer chunk is kept; Take(amount) copies only bytes
                    // filled this read, so stale bytes never enter.
                    if (amount == 1 && buffer[0] == 'A')
                    {
                        Logger.Debug("Reponse of start command received!");
                    }
                    else
                    {
                        bufferList.AddRange(buffer.Take(amount));
                    }
                }
                Logger.Info("Acquisition completed!");
                return bufferList;
            });
        }

        public void CloseAndClean()
        {
            Logger.Info("Enter");
            // The stream, which exists only once connected, is closed before the client that owns it.
            if (mClient.Connected) mClient.GetStream().Close();
            mClient.Close();
            // A new client, so the same device can be picked again.
            Init();
        }
    }
}
