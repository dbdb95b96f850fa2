using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace LiveCapture.Vendors.SOLDADEX
{
    /// <summary>The stored SOLDADEX devices that the save and delete methods read back.</summary>
    public static partial class SoldadexDeviceHelper
    {
        /// <summary>The last connected devices, one a type; the save and delete methods change this list.</summary>
        private static readonly List<BluetoothSoldadexDevice> LastConnectedDevices = new List<BluetoothSoldadexDevice>();

        /// <summary>The paired device as its preference keys hold it; Unknown when none was saved.</summary>
        public static BluetoothSoldadexDevice GetPairedDevice()
        {
            Guid.TryParse(Preferences.Get(nameof(BluetoothSoldadexDevice.Address), null), out var address);
            return new BluetoothSoldadexDevice
            {
                DeviceType = (DeviceType)Preferences.Get(nameof(BluetoothSoldadexDevice.DeviceType), (int)DeviceType.Unknown),
                Address = address,
                PairingPassword = Preferences.Get(nameof(BluetoothSoldadexDevice.PairingPassword), null),
                Notes = Preferences.Get(nameof(BluetoothSoldadexDevice.Notes), null)
            };
        }

        public static List<BluetoothSoldadexDevice> GetLastConnectedDevices() => LastConnectedDevices;
    }
}
