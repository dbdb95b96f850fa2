/*
 * Pulse oximeter parser holding a progress counter, the MeasurementType for pulse and for SpO2
 * (both Unknown until set), a System.Timers timer with an Elapsed handler, and the last SpO2 and
 * pulse values.
 */
using LiveCaptureCommons.Domain;
using Plugin.BLE.Abstractions.Contracts;
using System.Timers;

namespace LiveCapture.Utility.Bluetooth
{
    public class SpO2Parser : BluetoothParser
    {
        private int mProgress;
        private MeasurementType pulseMeasurementType = MeasurementType.Unknown;
        private MeasurementType spo2MeasurementType = MeasurementType.Unknown;
        private Timer mTimer;
        private decimal lastSpO2;
        private decimal lastPulse;
        public override void Parse(ICharacteristic characteristic)
        {

        }

        private void FinishMeasurement(decimal spo2, decimal pulse)
        {
        }

        private void MTimer_Elapsed(object s, ElapsedEventArgs e)
        {
        }
    }
}
