/*
 * Thermometer parser deriving from BluetoothParser, with no fields of its own.
 */
using LiveCaptureCommons.Domain;
using Plugin.BLE.Abstractions.Contracts;
using Acr.UserDialogs;

namespace LiveCapture.Utility.Bluetooth
{
    public class TemperatureParser : BluetoothParser
    {
        public override void Parse(ICharacteristic characteristic)
        {

        }
    }
}
