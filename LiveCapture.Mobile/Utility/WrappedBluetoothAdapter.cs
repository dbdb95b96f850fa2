using System.Linq;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Services;
using Plugin.BLE.Abstractions.Contracts;

namespace LiveCapture.Utility
{
    /// <summary>The phone's Bluetooth adapter, as the measurement pages ask it about their device.</summary>
    public class WrappedBluetoothAdapter
    {
        private readonly IAdapter adapter;

        public WrappedBluetoothAdapter(IAdapter adapter)
        {
            this.adapter = adapter;
        }

        public bool IsConnected(MeasurementDevice device) => adapter.ConnectedDevices.Any(d => d.Name == device.Name);
    }

    public static class ConnectionServiceExtensions
    {
        /// <summary>True when the phone is connected to the device over Bluetooth.</summary>
        public static bool CheckConnection(this ConnectionService connectionService, MeasurementDevice device, WrappedBluetoothAdapter adapter) => adapter.IsConnected(device);
    }
}
