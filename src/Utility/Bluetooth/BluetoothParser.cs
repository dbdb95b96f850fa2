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
        private Action<int, int> mProgressCallback;
        private Action<string, string> mShowValuesCallback;
        private Action<Dictionary<MeasurementType, decimal>> mFinishedCallback;

        public abstract void Parse(Plugin.BLE.Abstractions.Contracts.ICharacteristic characteristic);

        protected const int DefaultAnimationDuration = 1000;

        public Action<int, int> ProgressCallback
        {
            set { mProgressCallback = value; }
        }

        public Action<string, string> ShowValuesCallback
        {
            set { mShowValuesCallback = value; }
        }

        public Action<Dictionary<MeasurementType, decimal>> FinishedCallback
        {
            set { mFinishedCallback = value; }
        }

        protected void ShowValues(string value1, string value2)
        {
            mShowValuesCallback?.Invoke(value1, value2);
        }

        protected void OnProgress(int progress, int duration)
        {
            mProgressCallback?.Invoke(progress, duration);
        }

        protected void OnFinished(Dictionary<MeasurementType, decimal> values)
        {
            mFinishedCallback?.Invoke(values);
        }
    }
}
