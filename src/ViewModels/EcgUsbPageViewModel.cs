/*
 * Acts as its own ECG protocol for the base view model, wrapping a USB service and an ABX protocol
 * helper. It finds a matching USB device, reads its port under a two-second timeout, and parses
 * raw bytes into channels. On the dispatcher, parsed samples either replace the live preview or,
 * once recording has started, are added to the recording and reported.
 */
using LiveCapture.Interfaces;
using Prism.Navigation;
using LiveCaptureCommons.Extensions;
using LiveCaptureCommons.Helpers.Ecg;
using LiveCaptureCommons.Usb;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace LiveCapture.ViewModels
{
    public class EcgUsbPageViewModel : EcgBaseViewModel, INavigatedAware, IEcgProtocol
    {
        EcgAbxBase mProtocolHelper;
        IUsb mUsbService;

        /// <summary>
        /// Returning this makes the base class call the protocol members through this instance.
        /// </summary>
        protected override IEcgProtocol EcgProtocol
        {
            get => this;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        async Task<UsbDevice> ConnectToBleDevice()
        {
            // If SetPid succeeds, the first device source is returned straight away; otherwise a
            // search filtered on Vid runs for one second, is stopped with the same token, and
            // matching devices are then queried unless IsBusy, in which case the result is null.
            if (mUsbService.SetPid(Const.UsbVendorId))
            {
                return (UsbDevice)mUsbService.GetDevicesSource().FirstOrDefault();
            }

            var cts = new CancellationTokenSource();
            var searchTask = Task.Factory.StartNew(() =>
            {
                mUsbService.SetVid(x => x.Vid == Const.UsbVendorId, cts);
            });

            await Task.Delay(1000);
            mUsbService.StopSearchForDevice(cts);

            return await Task.Run(async () =>
            {                
                if (IsBusy)
                {
                    return null;
                }                

                return await mUsbService.GetDevices(device => device.Vid == Const.UsbVendorId);
            });
        }

        async Task<byte[]> ReadPort2()
        {
            // The token cancels two seconds after creation, which bounds the read running on the
            // thread pool.
            var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(2));
            var result = await Task.Run(() => mUsbService.ReadPort2(cancellationTokenSource.Token));
            return result;            
        }        

        /// <summary>
        /// Runs on the dispatcher and does nothing while disconnected. Before recording, the first
        /// channel becomes the preview; during recording, it is appended to Ekg and passed on with
        /// result[1][0] and the lead-off setting.
        /// </summary>
        void HandleAbx()
        {
            DispatchSafely(() =>
            {
                if (EcgConnectionState == EcgConnectionStates.Disconnected)
                {
                    return;
                }

                if (!IsRecordingStarted)
                {
                    var result = mProtocolHelper.GetEcg(EcgSettings);
                    Ecg = result[0];
                    return;
                }

                if (IsRecordingStarted)
                {
                    var result = mProtocolHelper.GetEcg();
                    var ecg = result[0];
                    Ekg.AddRange(ecg);
                    OnReadEcgData(ecg, result[1][0], EcgSettings.LeadOffDetection);
                }
            });
        }

        /// <summary>
        /// Yields the parsed channels only when the helper accepts the bytes and the first channel
        /// is non-empty; otherwise it yields null.
        /// </summary>
        async Task<double[][]> Handle(byte[] data)
        {
            return await Task.Run(() =>
            {
                if (mProtocolHelper.HandleReceivedData(data))
                {
                    var ecgResult = mProtocolHelper.GetEcg();
                    if (ecgResult.Length > 0 && ecgResult[0].Length > 0)
                    {
                        return ecgResult;
                    }
                }

                return null;
            });
        }
    }
}
