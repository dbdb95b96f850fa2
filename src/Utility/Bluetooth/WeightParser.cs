/*
 * Weight parser deriving from BluetoothParser, with one progress counter as its own state.
 */
using LiveCaptureCommons.Domain;
using Plugin.BLE.Abstractions.Contracts;

namespace LiveCapture.Utility.Bluetooth
{
    public class WeightParser : BluetoothParser
    {
        private int mProgress;

        public override void Parse(ICharacteristic characteristic)
        {

        }
    }
}
