/*
 * Keeps one SOLDADEX device record in Xamarin.Essentials Preferences, under keys taken from
 * BluetoothSoldadexDevice property names, and holds the UUIDs, Bluetooth names and command bytes for
 * SOLDADEX blood pressure monitors and weight scales. The save methods write address, pairing password
 * and notes on every call, but write the device type only after checking the record returned by
 * GetPairedDevice. SavePairedDevices picks one device of the requested type from a list and hands
 * it to the single-device save. All methods share the same preference keys, so each save replaces
 * the previously stored address, password and notes. The UUID strings follow the Bluetooth base
 * UUID form.
 */
using System;
using System.Collections.Generic;
using LiveCaptureCommons.Domain;
using Xamarin.Forms;
using Xamarin.Essentials;
using Application = Xamarin.Forms.Application;
using System.Linq;
using LiveCapture.Utility.Bluetooth.Soldadex;

namespace LiveCapture.Vendors.SOLDADEX
{
    public static partial class SoldadexDeviceHelper
    {
        /// <summary>
        /// The constant blood pressure model name.
        /// </summary>
        private const string BloodPressureModelName = "805A0";

        /// <summary>
        /// The constant weight scale model name.
        /// </summary>
        private const string WeightScaleModelName = "203B ";

        /// <summary>
        /// The constant blood pressure device bluetooth name.
        /// </summary>
        private const string BloodPressureBluetoothName = "805A0";

        /// <summary>
        /// The constant blood pressure device bluetooth name in pairing mode.
        /// </summary>
        private const string BloodPressureBluetoothNameInPairingMode = "1805A0";

        /// <summary>
        /// The constant weight scale device bluetooth name.
        /// </summary>
        private const string WeightScaleBluetoothName = "0203B";

        /// <summary>
        /// The constant weight scale device bluetooth name in pairing mode.
        /// </summary>
        private const string WeightScaleBluetoothNameInPairingMode = "1203B";

        /// <summary>
        /// The compatible device names in pairing mode.
        /// </summary>
        public static List<string> CompatibleDeviceBluetoothNamesInPairingMode = new List<string>
        {
            BloodPressureBluetoothNameInPairingMode,
            WeightScaleBluetoothNameInPairingMode
        };

        /// <summary>
        /// The constant broadcast information service uuid.
        /// </summary>
        private const string BroadcastInformationServiceUuid = "00001800-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// The constant broadcast information characteristic uuid.
        /// </summary>
        private const string BroadcastInformationCharacteristicUuid = "00002a00-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// The constant blood pressure service uuid.
        /// </summary>
        private const string BloodPressureServiceUuid = "00007889-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// The constant weight scale service uuid.
        /// </summary>
        private const string WeightScaleServiceUuid = "00007802-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// The constant blood pressure measurement characteristic uuid.
        /// </summary>
        public const string BloodPressureMeasurementCharacteristicUuid = "00008a91-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// The constant weight scale measurement characteristic uuid.
        /// </summary>
        public const string WeightScaleMeasurementCharacteristicUuid = "00008a21-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// The constant weight scale measurement append characteristic uuid.
        /// </summary>
        private const string WeightScaleMeasurementAppendCharacteristicUuid = "00008a22-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// The write characteristic uuid.
        /// </summary>
        public static Guid WriteCharacteristicUuid = new Guid("0000FE04-0000-1000-8000-00805F9B34FB");

        /// <summary>
        /// The notification characteristic uuid.
        /// </summary>
        public static Guid NotificationCharacteristicUuid = new Guid("00FFFE01-0000-1000-8000-00805F9B34FB");

        /// <summary>
        /// The password command byte.
        /// </summary>
        public const byte PasswordCommandByte = 0xA0;

        /// <summary>
        /// The random number command byte.
        /// </summary>
        public const byte RandomNumberCommandByte = 0xA1;

        /// <summary>
        /// The blood pressure user no and name command byte.
        /// </summary>
        public const byte BloodPressureUserNoAndNameCommandByte = 0x83;

        /// <summary>
        /// The weight scale measurement command bye
        /// </summary>
        public const byte WeightScaleMeasurementCommandByte = 0x9F;

        /// <summary>
        /// Gets the base time for soldadex device that starts from 2000/01/01.
        /// </summary>
        private static readonly DateTime BaseTime = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);

        /// <summary>
        /// The pairing device types.
        /// </summary>
        public static List<DeviceType> PairingDeviceTypes = new List<DeviceType>();

        /// <summary>
        /// Save Soldadex device into local preferences.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="notes">The device notes.</param>
        /// <param name="address">THe device address.</param>
        /// <param name="pairingPassword">The device password.</param>
        public static void SavePairedDevice(DeviceType deviceType, string notes, Guid address, string pairingPassword)
        {
            // The record from GetPairedDevice decides, through its DeviceType, whether the type
            // key may be replaced.
            var oldDevice = GetPairedDevice();
            // Only an Unknown stored type is overwritten; otherwise the stored type stays while
            // the three keys below are still replaced, e.g. saving a WeightScale over a stored
            // BloodPressure keeps BloodPressure as the type.
            if (oldDevice.DeviceType == DeviceType.Unknown)
            {
                // Enums are stored as their int value, so the numbers assigned in DeviceType are
                // what preferences hold.
                Preferences.Set(nameof(BluetoothSoldadexDevice.DeviceType), (int)deviceType);
            }

            // The Guid is stored in its default hyphenated string form.
            Preferences.Set(nameof(BluetoothSoldadexDevice.Address), address.ToString());
            Preferences.Set(nameof(BluetoothSoldadexDevice.PairingPassword), pairingPassword);
            Preferences.Set(nameof(BluetoothSoldadexDevice.Notes), notes);
        }

        /// <summary>
        /// Save Soldadex device into local preferences.
        /// </summary>
        /// <param name="device">The bluetooth device.</param>
        public static void SavePairedDevice(BluetoothSoldadexDevice device)
        {
            var deviceType = device.DeviceType;
            var address = device.Address;
            var notes = device.Notes;
            var pairingPassword = device.PairingPassword;
            var oldDevice = GetPairedDevice();
            // The type is written whenever it differs from the stored one (Unknown included), so
            // the record never mixes the type of one device with the address of another.
            if (oldDevice.DeviceType != deviceType)
            {
                Preferences.Set(nameof(BluetoothSoldadexDevice.DeviceType), (int)deviceType);
            }

            // Written regardless of the check above, so the stored address always becomes this
            // device's.
            Preferences.Set(nameof(BluetoothSoldadexDevice.Address), address.ToString());
            Preferences.Set(nameof(BluetoothSoldadexDevice.PairingPassword), pairingPassword);
            Preferences.Set(nameof(BluetoothSoldadexDevice.Notes), notes);
        }

        /// <summary>
        /// Save paired device.
        /// </summary>
        /// <param name="devices">The paired devices.</param>
        /// <param name="deviceType">The device type.</param>
        public static void SavePairedDevices(List<BluetoothSoldadexDevice> devices, DeviceType deviceType)
        {
            // FirstOrDefault takes only the first match, so further devices of the same type in
            // the list are ignored; a null list throws.
            var device = devices.FirstOrDefault(d => d.DeviceType == deviceType);
            if (device != null)
            {
                SavePairedDevice(device);
            }
            else
            {
                // No device of the requested type: only BloodPressure and WeightScale have a
                // branch, and other types leave preferences unchanged.
                switch (deviceType)
                {
                    case DeviceType.BloodPressure:
                        // Overwrites the stored address with the text of Guid.Empty instead of
                        // removing the key.
                        Preferences.Set(nameof(BluetoothSoldadexDevice.Address), Guid.Empty.ToString());
                        break;
                    case DeviceType.WeightScale:
                        Preferences.Set(nameof(BluetoothSoldadexDevice.Address), Guid.Empty.ToString());
                        break;
                }
            }
        }

        /// <summary>
        /// Delete Soldadex device from local preferences.
        /// </summary>
        /// <param name="device">The bluetooth device.</param>
        public static void DeletePairedDevice(BluetoothSoldadexDevice device)
        {
            // Only the type key is reset, to Unknown (stored as 0); address, password and notes
            // remain in preferences.
            Preferences.Set(nameof(BluetoothSoldadexDevice.DeviceType), (int)DeviceType.Unknown);
        }

        /// <summary>
        /// Save last connected Soldadex device into preferences.
        /// </summary>
        /// <param name="device">The connected device.</param>
        public static void SaveLastConnectedDevice(BluetoothSoldadexDevice device)
        {
            // Works on the list returned by GetLastConnectedDevices; the remove-then-add below
            // leaves one entry for this device type in that list, with the new device last.
            var lastConnectedDevices = GetLastConnectedDevices();
            var oldDevice = lastConnectedDevices.FirstOrDefault(d => d.DeviceType == device.DeviceType);
            if (oldDevice != null)
            {
                lastConnectedDevices.Remove(oldDevice);
            }

            lastConnectedDevices.Add(device);
            // Unlike SavePairedDevice, every key is written unconditionally, including Id, which
            // neither save overload writes.
            Preferences.Set(nameof(BluetoothSoldadexDevice.DeviceType), (int)device.DeviceType);
            Preferences.Set(nameof(BluetoothSoldadexDevice.Id), device.Id.ToString());
            Preferences.Set(nameof(BluetoothSoldadexDevice.Address), device.Address.ToString());
            Preferences.Set(nameof(BluetoothSoldadexDevice.PairingPassword), device.PairingPassword);
            Preferences.Set(nameof(BluetoothSoldadexDevice.Notes), device.Notes);
        }

        /// <summary>
        /// Delete the last connected Soldadex device.
        /// </summary>
        /// <param name="deviceType">The device type to be deleted.</param>
        public static void DeleteLastConnectedDevice(DeviceType deviceType)
        {
            // Removes at most one entry, the first whose type matches, from the list object
            // GetLastConnectedDevices returned.
            var lastConnectedDevices = GetLastConnectedDevices();
            var oldDevice = lastConnectedDevices.FirstOrDefault(d => d.DeviceType == deviceType);
            if (oldDevice != null)
            {
                lastConnectedDevices.Remove(oldDevice);
            }
        }

        /// <summary>
        /// Soldadex device types.
        /// </summary>
        public enum DeviceType
        {
            /// <summary>
            /// Stored preferences hold these numbers, so each member's value must stay fixed for
            /// saved records to keep their meaning; Unknown is what DeletePairedDevice writes and
            /// what the save methods test for.
            /// </summary>
            Unknown = 0,
            BloodPressure = 1,
            WeightScale = 2,
            PulseOximeter = 3
        }
    }

    /// <summary>
    /// Its property names double as the preference keys used by SoldadexDeviceHelper through nameof, so
    /// renaming a property changes where values are stored.
    /// </summary>
    public class BluetoothSoldadexDevice
    {
        public SoldadexDeviceHelper.DeviceType DeviceType { get; set; }

        public Guid Id { get; set; }

        public Guid Address { get; set; }

        public string PairingPassword { get; set; }

        public string Notes { get; set; }

        public string DisplayName { get; }
    }
}
