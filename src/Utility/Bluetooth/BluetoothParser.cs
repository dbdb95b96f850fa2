/*
 * Base for device-specific parsers: subclasses implement Parse for a BLE characteristic and report
 * through three callbacks the owner assigns through write-only properties, namely progress with a
 * duration, a pair of display strings, and finished values keyed by MeasurementType. The protected
 * helpers invoke the callbacks with ?., so an unassigned callback is skipped.
 */
using System;
using System.Collections.Generic;
using LiveCaptureCommons.Domain;

namespace LiveCapture.Utility.Bluetooth
{
    public abstract class BluetoothParser
    {
        /// <summary>
        /// Setting a callback property again replaces the earlier delegate instead of adding to it.
        /// </summary>
        private Action<int, int> OnProgressCallback;
        private Action<string, string> OnShowValuesCallback;
        private Action<Dictionary<MeasurementType, decimal>> OnFinishedCallback;

        public abstract void Parse(Plugin.BLE.Abstractions.Contracts.ICharacteristic characteristic);

        protected const int DefaultAnimationDuration = 1000;

        public Action<int, int> ProgressCallback
        {
            set { OnProgressCallback = value; }
        }

        public Action<string, string> ShowValuesCallback
        {
            set { OnShowValuesCallback = value; }
        }

        public Action<Dictionary<MeasurementType, decimal>> FinishedCallback
        {
            set { OnFinishedCallback = value; }
        }

        protected void ShowValues(string value1, string value2)
        {
            OnShowValuesCallback?.Invoke(value1, value2);
        }

        protected void OnProgress(int progress, int duration)
        {
            OnProgressCallback?.Invoke(progress, duration);
        }

        protected void OnFinished(Dictionary<MeasurementType, decimal> values)
        {
            OnFinishedCallback?.Invoke(values);
        }
    }
}
