/*
 * Parser for glucose and cholesterol readings, adding no state to BluetoothParser.
 */
using Plugin.BLE.Abstractions.Contracts;
using LiveCaptureCommons.Domain;

namespace LiveCapture.Utility.Bluetooth
{
    public class GlucoseCholesterolParser : BluetoothParser
    {
        public override void Parse(ICharacteristic characteristic)
        {

        }
    }
}
