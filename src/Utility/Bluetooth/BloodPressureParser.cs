/*
 * Blood pressure parser built on BluetoothParser, keeping a progress counter and a list of result
 * bytes as per-instance state.
 */
using System.Collections.Generic;
using LiveCaptureCommons.Domain;
using Plugin.BLE.Abstractions.Contracts;
using Acr.UserDialogs;

namespace LiveCapture.Utility.Bluetooth
{
    public class BloodPressureParser : BluetoothParser
    {
        private int mProgress;

        private List<byte> mViatomBpResultBytes;

        public override void Parse(ICharacteristic characteristic)
        {

        }
    }
}
