/*
 * Receives SOLDADEX measurement notifications and answers the device over its write characteristic,
 * and navigation to the page calls register. Each notification is handled on a task-pool task. An
 * upload request whose sequence id equals its segment count starts a loop that acknowledges every
 * data segment and sends the finish frame after the last one. For ECG devices a second task reads
 * the characteristic until its value is null and writes the last value back. After the first task
 * ends, the payload is written to the device.
 */
using LiveCapture.Services;
using LiveCapture.Services.Interface;
using LiveCapture.Views;
using LiveCapture.Vendors.SOLDADEX;
using LiveCaptureCommons.Domain;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using UserDialog = Acr.UserDialogs.UserDialogs;
using System.Timers;
using LiveCaptureCommons.Services;
using LiveCaptureCommons.Infrastructure;
using LiveCaptureLegacy.Services;
using LiveCapture.Services.Infrastructure;

namespace LiveCapture.ViewModels
{
    public partial class BluetoothSoldadexMeasurementPageViewModel : BluetoothMesurementBaseViewModel, INavigatedAware
    {
        private const int DeviceConnectionTimeout = 10;

        private SoldadexDeviceHelper.DeviceType mDeviceType;
        private BluetoothSoldadexDevice mSoldadexDevice;
        private ICharacteristic mWriteCharacteristic;
        private ICharacteristic mNotificatonMeasurementCharacteristic;
        private byte[] mPairingRandomNumber;

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            this.register();
        }

        /// <summary>
        /// Starts scanning with the base class's device filter, and sets State to the on message
        /// only when the adapter reports On.
        /// </summary>
        private async void Init()
        {
            BluetoothState state = await this.mAdapter.StartScanningForDevicesAsync(this.getDeviceToScanFor());

            if (state == BluetoothState.On)
            {
                this.State = Messages.BLUETOOTH_STATE_ON;
            }
            else
            {
                this.State = Messages.bluetoothStateOff;
            }
        }

        protected async override void Characteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e) 
        {
            byte[] receivedPayload = e.Characteristic.Value;
            printData(receivedPayload);

            UInt16 maxSegments;
            UInt16 sequenceId;

            await Task.Factory.StartNew(() =>
            {
                // A request frame needs at least 16 bytes and must start with the three
                // ECG_SEGMENT_UPLOAD_REQ bytes. Bytes 12–13 give the segment count and bytes 14–15
                // the sequence id, read in the phone's byte order. For example, bytes 03 00 03 00
                // on a little-endian phone give 3 and 3, so the loop runs for segments 1 to 3.
                if (receivedPayload != null && receivedPayload.Length >= 16 && SoldadexDeviceHelper.ECG_SEGMENT_UPLOAD_REQ.SequenceEqual(receivedPayload.Take(3)))
                {
                    maxSegments = BitConverter.ToUInt16(receivedPayload, 12);
                    sequenceId = BitConverter.ToUInt16(receivedPayload, 14);

                    if (sequenceId == maxSegments)
                    {
                        UInt32 dataLength = 0;
                        byte[] receivedData = new byte[dataLength];

                        // Sees each outgoing frame before it is written: frames that start with
                        // the finish bytes are passed over, and any other frame is appended to
                        // receivedData.
                        EventHandler<byte[]> handler = async (handlerSender, segment) =>
                        {
                            if (SoldadexDeviceHelper.ECG_TRANSFER_DATA_FIN.SequenceEqual(segment.Take(3)))
                            {
                            }
                            else
                            {
                                dataLength += (UInt32)segment.Length;
                                Array.Resize(ref receivedData, (int)dataLength);
                                Array.Copy(segment, 0, receivedData, dataLength - (UInt32)segment.Length, (UInt32)segment.Length);
                            }

                            await Task.Delay(1);
                        };

                        UInt16 dataSegmentId = 1;

                        while (dataSegmentId <= maxSegments)
                        {
                            // Only the first byte of the id is sent, so on a little-endian phone
                            // segment 300 (0x012C) is acknowledged as 0x2C.
                            byte dataSegmentIdByte = BitConverter.GetBytes(dataSegmentId)[0];
                            
                            // Wait blocks until the frames of this segment are written, one after
                            // the other, before the next segment's frames are built.
                            Task.Factory.StartNew(() =>
                            {
                                List<byte[]> response = new List<byte[]>()
                                {
                                    // accept data segment
                                    SoldadexDeviceHelper.ECG_SEGMENT_UPLOAD_SUCCESS.Concat(new byte[] { dataSegmentIdByte }).ToArray()
                                };

                                // The last segment's acknowledgement is followed by the finish
                                // frame.
                                if (dataSegmentId == maxSegments)
                                {
                                    response.Add(SoldadexDeviceHelper.ECG_TRANSFER_DATA_FIN);
                                }

                                foreach (var bytes in response)
                                {
                                    handler.Invoke(this, bytes);
                                    this.mWriteCharacteristic.WriteAsync(bytes).Wait();
                                }
                            }).Wait();

                            // This break ends the loop at the last segment. Without it, a count of
                            // 65535 would wrap the UInt16 id to 0 and the loop would never end. A
                            // count of 0 skips the loop entirely.
                            if (dataSegmentId == maxSegments)
                            {
                                break;
                            }

                            dataSegmentId += 1;
                        }
                    }
                }

                // receive data from ecg module, soldadex bloodpressure has no need for that part;
                // waited for, so its write ends before the one below
                Task.Factory.StartNew(async () => {

                    if (this.mDeviceType == SoldadexDeviceHelper.DeviceType.ECG)
                    {
                        if (SoldadexDeviceHelper.ECG_TRANSFER_DATA_FIN.SequenceEqual(receivedPayload.Take(3)))
                        {
                        }
                        else
                        {
                            byte[] currentPayload = e.Characteristic.Value;

                            // The loop ends once the characteristic reads null or stops changing,
                            // leaving the last value in receivedPayload for the write below and
                            // for the final write in the handler.
                            while (currentPayload != null && currentPayload != receivedPayload)
                            {
                                receivedPayload = currentPayload;
                                currentPayload = e.Characteristic.Value;
                            }

                            await this.mWriteCharacteristic.WriteAsync(receivedPayload);
                        }
                    }
                }).Unwrap().Wait();
            });

            // Sends receivedPayload back to the device, after the ECG task is done with it.
            await this.mWriteCharacteristic.WriteAsync(receivedPayload);
        }
    }
}
