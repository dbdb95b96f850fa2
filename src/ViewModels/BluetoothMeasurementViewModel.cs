using Acr.UserDialogs;
using LiveCapture.Utility.Bluetooth;
using Plugin.BLE;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using LiveCapture.Utility;
using LiveCapture.Utility.Analysis;
using LiveCapture.Views;
using LiveCaptureCommons.Domain;
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

using Timer = System.Timers.Timer;

namespace LiveCapture.ViewModels
{
    /// <summary>
    /// View model for page BluetoothMeasurement.
    /// </summary>
    public partial class BluetoothMeasurementViewModel : BluetoothMesurementBaseViewModel, INavigationAware
    {
        protected List<Guid> mServiceUuids;
        private Timer mHeartbeatCommandTimer;

        private async void Init()
        {
            SetCharateristicParser();

            if (!mBluetoothAdapter.IsBluetoothSupported())
            {
                await UserDialogs.Instance.AlertAsync(Strings.Error_BluetoothNotSupported_Message, Strings.Error_BluetoothNotSupported_Title, Strings.Ok);
                return;
            }

            var isBluetoothOn = await mBluetoothAdapter.IsBluetoothOn();
            if (!isBluetoothOn)
            {
                var response = await UserDialogs.Instance.ConfirmAsync(Strings.Error_BluetoothNotEnabled_Message, Strings.Error_BluetoothNotEnabled_Title, Strings.Yes, Strings.No);
                if (response == false)
                {
                    await NavigationService.NavigateAsync(PageNames.MainPage, animated: false);
                    return;
                }

                var status = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

                if (status != PermissionStatus.Granted)
                {
                    return;
                }

                await UserDialogs.Instance.LoadingIndicatorAsync(Strings.InitializeConnection);
                await mBluetoothAdapter.EnableBluetooth(true);
                mBluetoothParser.BluetoothParserExceptionCouting = 0;

                // Waits at most 10 seconds for the user to enable Bluetooth.
                for (var waited = 0; !await mBluetoothAdapter.IsBluetoothOn(); waited += 100)
                {
                    if (waited >= 10000)
                    {
                        await UserDialogs.Instance.LoadingIndicatorAsync();
                        return;
                    }
                    await Task.Delay(100);
                }

                // Subscribed once, however often Init runs.
                CrossBluetoothLE.Current.StateChanged -= Bluetooth_StateChanged;
                CrossBluetoothLE.Current.StateChanged += Bluetooth_StateChanged;
                await UserDialogs.Instance.LoadingIndicatorAsync();
            }
            else
            {
                CrossBluetoothLE.Current.StateChanged -= Bluetooth_StateChanged;
                CrossBluetoothLE.Current.StateChanged += Bluetooth_StateChanged;
            }
            mBluetoothParser.BluetoothParserExceptionCouting = 0;
            var connectedDevices = mBluetoothAdapter.ConnectedDevices.Where(connectedDevice => connectedDevice.State == DeviceState.Connected).ToList();

            IDevice device;

            if (connectedDevices.Any())
            {
#if DEBUG
                UserDialogs.Instance.Toast("Connection established over a connected device");
#endif

                device = connectedDevices.First();
                mDevice = device;

                mDeviceConnected = true;
                await UserDialogs.Instance.LoadingIndicatorAsync(Strings.InitializeMeasurement);

                if (await InitServiceAndCharacteristicAsync())
                {
                    await UserDialogs.Instance.LoadingIndicatorAsync();
                    return;
                }
            }

            await UserDialogs.Instance.LoadingIndicatorAsync();
        }

        private async void Bluetooth_StateChanged(object sender, BluetoothStateChangedArgs e)
        {
            // Another state change follows when Bluetooth is on again.
            if (e.NewState != BluetoothState.On)
                return;

            await Task.Delay(1000);
            Init();
        }

        private void OnConnectionClosed(object sender, EventArgs eventArgs)
        {
            if (mCloseConnectionOnDisappearing)
            {
                CloseDeviceConnection();
            }
        }

        private void SetCharateristicParser()
        {
            UserDialogs.Instance.ShowLoading(Strings.DetectingDevice);

            var bluetoothType = mBluetoothAdapter.DetectBluetoothParser(mBluetoothParser);
            UserDialogs.Instance.HideLoading();
            UserDialogs.Instance.Alert(bluetoothType);
            Debug.Log($"BluetoothMeasurementViewModel -> SetCharateristicParser | Detected: {bluetoothType}");
        }

        protected override void Characteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            Debug.Log("BluetoothMeasurementViewModel -> Characteristic_ValueUpdated");

            BluetoothParserResult result;

            try
            {
                result = mBluetoothParser.Parse(e.Characteristic.Value, false);
            }
            catch (Exception exception)
            {
                mBluetoothParser.BluetoothParserExceptionCouting++;
                Debug.Log($"BluetoothMeasurementViewModel -> Characteristic_ValueUpdated | BluetoothParserException: {exception.Message}");
                if (mBluetoothParser.BluetoothParserExceptionCouting >= BluetoothParser.BluetoothParserExceptionMaximum)
                {
                    if (!mBluetoothParser.Done)
                        UserDialogs.Instance.Alert(Strings.Bluetooth_Parser_Exception_Message, Strings.Bluetooth_Parser_Exception_Title, Strings.Ok);

                    CloseDeviceConnection();
                }

                return;
            }

            if (result == null)
            {
#if DEBUG
                UserDialogs.Instance.Toast("Result empty");
#endif
                return;
            }

            if (result.Valid)
            {
                if (result.Done)
                {
                    SoundManager.
                        Instance.
                        PlaySoundDone();

                    FinishMeasurement(result.Values);
                }
                else
                {
                    if (result.Ping)
                    {
                        if (mCharacteristic != null)
                        {
                            mCharacteristic.WriteAsync(result.Response);
#if DEBUG
                            UserDialogs.Instance.Toast("Ping");
#endif
                        }
                        else if (si != null)
                        {
                            si.WriteAsync(result.Response);
#if DEBUG
                            UserDialogs.Instance.Toast("si Ping");
#endif
                        }
                        else
                        {
                            UserDialogs.Instance.Toast("Ping but no char available");
                        }
                    }
                    else
                    {
                        if (result.HasMeasurmentValue)
                        {
                            SoundManager.
                                Instance.
                                PlaySoundTick();
                            
                            ShowProgress(result.Progress, result.Duration);
                            ShowValues(result.Value1, result.Value2);
                        }
                    }
                }

            }
            else
            {
#if DEBUG
                UserDialogs.Instance.Toast("Result invalid");
#endif
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // OnNavigatedTo subscribes again through Init.
            CrossBluetoothLE.Current.StateChanged -= Bluetooth_StateChanged;
            CloseDeviceConnection();
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Init();
        }

        private async void HeartbeatCommandTimer_Elapsed(object s, ElapsedEventArgs e)
        {
            await mCharacteristic.WriteAsync(BluetoothParser.CommandHeartBeat);
        }
    }
}
