/*
 * Runs one timed ECG capture for a connected device and leaves the transport steps to subclasses
 * through abstract hooks. OnDeviceConnected blocks re-entry with mDeviceConnected, then calls
 * InitAsync and OptionalStartCommandAsync. It starts a one-second countdown that drives Progress
 * and StateText, awaits AcquireDataAsync, converts the bytes to physical units and stores a
 * measurement. Once the countdown passes its end, the charts page opens. Whatever the outcome, the
 * finally block runs OptionalStopCommandAsync, then ClearAsync, then cancels the token source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LiveCapture.Adapter;
using LiveCapture.Interfaces;
using LiveCaptureCommons.Bluetooth;
using LiveCaptureCommons.Conversion;

namespace LiveCapture.ViewModels
{
    public abstract class EcgBaseViewModel : ViewModelBase
    {
        private double progress;
        private string stateText;
        protected bool mDeviceConnected;

        public double Progress
        {
            set => SetProperty(ref progress, value);
        }

        public string StateText
        {
            set => SetProperty(ref stateText, value);
        }

        protected abstract IEcgProtocol EcgProtocol { get; }
        protected abstract Task InitAsync();
        protected abstract Task StartDiscoveryDevicesAsync();

        protected abstract Task<byte[]> AcquireDataAsync(
            CancellationTokenSource cancellationTokenSource);

        protected abstract Task OptionalStartCommandAsync();
        protected abstract Task OptionalStopCommandAsync();
        protected abstract Task ClearAsync();

        protected async void OnDeviceConnected()
        {
            // A second connection callback during a capture returns here, so only one capture runs
            // at a time.
            if (mDeviceConnected)
                return;

            mDeviceConnected = true;

            var cancellationTokenSource = new CancellationTokenSource();
            var elapsedTimeSec = 0;
            var countdownTimer = new System.Timers.Timer {Interval = 1000};
            var seconds = BluetoothPresenter.CAPTURING_TIME;

            countdownTimer.Elapsed += (s, e) =>
            {
                elapsedTimeSec++;

                // Example: with a capture time of 60, after 15 ticks counterProgress is 25 and
                // Progress is 0.25.
                var counterProgress = 100.0 / seconds * elapsedTimeSec;

                Progress = counterProgress / 100;

                var remainingTime = TimeSpan.FromSeconds(seconds - elapsedTimeSec);

                // Example: with seconds 60 and 15 ticks elapsed, the label reads "00:45 (48 s)".
                // The bracketed count includes 3 extra seconds.
                StateText =
                    $"{remainingTime.Minutes:00}:{remainingTime.Seconds:00} ({seconds + 3 - elapsedTimeSec} " +
                    "s)";

                // The timer keeps ticking 3 seconds past the capture time and disposes itself on
                // that tick. On the last ticks Progress goes above 1, for example 63/60 = 1.05.
                if (elapsedTimeSec == seconds + 3)
                    countdownTimer.Dispose();
            };

            try
            {
                await InitAsync();

                StateText = Utils.Resources.GetString(BluetoothPresenter.CONNECTED);

                await OptionalStartCommandAsync();

                countdownTimer.Start();

                var data = await AcquireDataAsync(cancellationTokenSource);

                // An empty array skips conversion and navigation.
                if (data.Length != 0)
                    try
                    {
                        var dataSet = await ECGConversionAdapter.ConvertToPhysicalUnits(data);

                        await MeasurementHandler.CreateMeasurement(dataSet, true);

                        // This second Elapsed handler is attached only after the measurement is
                        // stored. It navigates on the tick where elapsedTimeSec reaches seconds +
                        // 3; when that tick has already passed, the timer is gone and the charts
                        // page opens at once.
                        if (elapsedTimeSec >= seconds + 3)
                            await NavigationService.NavigateAsync(new Uri($"InChartsPage?{Utils.IN_CHARTS}",
                                UriKind.Relative));
                        else
                            countdownTimer.Elapsed += (s, e) =>
                            {
                                if (elapsedTimeSec >= seconds + 3)
                                    NavigationService.NavigateAsync(new Uri($"InChartsPage?{Utils.IN_CHARTS}",
                                        UriKind.Relative));
                            };
                    }
                    catch (Exception)
                    {
                        await Utils.ShowAlert(Utils.Resources.GetString("ErrorConvertingData"));
                        await NavigationService.GoBackAsync();
                    }
            }
            catch (Exception exception)
            {
                // The exception message is used as a resource key. Hooks therefore report errors
                // by throwing with a key name, as StartDiscoveryDevicesAsync does with nameof.
                await Utils.ShowAlert(Utils.Resources.GetString(exception.Message));
                await NavigationService.GoBackAsync();
            }
            finally
            {
                try
                {
                    await OptionalStopCommandAsync();
                    await ClearAsync();
                }
                catch (Exception exception)
                {
                    await Utils.ShowAlert(Utils.Resources.GetString(exception.Message));
                }
                cancellationTokenSource.Cancel();
            }

            // Reset after the finally block, even when closing failed, so a later connection
            // callback can start a new capture.
            mDeviceConnected = false;
        }
    }
}
