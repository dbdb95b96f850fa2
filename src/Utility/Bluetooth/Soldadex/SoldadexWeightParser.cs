/*
 * Weight parser for SOLDADEX scales, built with a patient User that stays read-only for the parser's
 * lifetime.
 */
using Plugin.BLE.Abstractions.Contracts;
using LiveCaptureCommons.Domain;
using LiveCapture.Vendors.SOLDADEX;

namespace LiveCapture.Utility.Bluetooth.Soldadex
{
    public class SoldadexWeightParser : BluetoothParser
    {
        private readonly User mPatient;

        /// <summary>
        /// The reference is stored as given; a null patient is accepted.
        /// </summary>
        public SoldadexWeightParser(User patient)
        {
            mPatient = patient;
        }

        public override void Parse(ICharacteristic characteristic)
        {

        }
    }
}
