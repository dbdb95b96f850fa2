// Stand-in for Plugin.BLE (not served here): the phone's Bluetooth LE adapter, holding the devices
// the phone is connected to, and the characteristic type its parsers are handed.
using System.Collections.Generic;
using Plugin.BLE.Abstractions.Contracts;

namespace Plugin.BLE.Abstractions.Contracts
{
    public interface IAdapter
    {
        IReadOnlyList<IDevice> ConnectedDevices { get; }
    }

    public interface IDevice
    {
        string Name { get; }
    }

    /// <summary>A value the device offers, which the app's Bluetooth parsers are handed.</summary>
    public interface ICharacteristic
    {
    }
}

namespace Plugin.BLE
{
    public interface IBluetoothLE
    {
        IAdapter Adapter { get; }
    }

    public static class CrossBluetoothLE
    {
        public static IBluetoothLE Current { get; } = new StandInBluetoothLE();
    }

    public class StandInBluetoothLE : IBluetoothLE
    {
        public IAdapter Adapter { get; } = new StandInAdapter();
    }

    public class StandInAdapter : IAdapter
    {
        public IReadOnlyList<IDevice> ConnectedDevices { get; } = new List<IDevice>();
    }
}
