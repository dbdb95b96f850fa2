/*
 * Blood pressure parser for SOLDADEX devices, with no state beyond BluetoothParser's callbacks.
 */
using LiveCapture.Vendors.SOLDADEX;
using LiveCaptureCommons.Domain;
using Plugin.BLE.Abstractions.Contracts;

namespace LiveCapture.Utility.Bluetooth.Soldadex
{
    public class SoldadexBloodPressureParser : BluetoothParser
    {
        public override void Parse(ICharacteristic characteristic)
        {

        }
    }
}
