/*
 * Shows the user's registered Bluetooth devices of one type and lets the user add or delete them.
 * The list, the device type and the measurement category arrive as navigation parameters. The type
 * and category are kept for the add page and for reloading the list after a deletion. Init
 * refreshes the add command's enabled state each time the list is set or reloaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using LiveCapture.Vendors.SOLDADEX;
using LiveCaptureCommons.BL_Errors.API;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Errors;
using Prism.Commands;
using Prism.Navigation;

namespace LiveCapture.ViewModels
{
    public class SelectSoldadexBluetoothDevicePageViewModel : ViewModelBase, INavigatedAware
    {
        private List<BluetoothSoldadexDevice> devices;
        public List<BluetoothSoldadexDevice> Devices { set => SetProperty(ref devices, value); }
        private BluetoothSoldadexDevice selectedDevice;
        public BluetoothSoldadexDevice SelectedDevice { set => SetProperty(ref selectedDevice, value); }

        /// <summary>
        /// This is set only from the navigation parameters. It picks the device serial used when
        /// reloading and is passed on to the add page.
        /// </summary>
        private SoldadexDeviceHelper.DeviceType mDeviceType;
        private MeasurementCategory mMeasurementCategory;
        
        public DelegateCommand AddDeviceCommand { get; }
        public DelegateCommand<BluetoothSoldadexDevice> DeleteDeviceCommand { get; }

        void Init()
        {
            Debug.WriteLine(devices);
            // Tells the bound add button to re-evaluate whether it can run.
            AddDeviceCommand.RaiseCanExecuteChanged();
        }

        async void NavigateToAddDevicePage()
        {
            NavigationParameters parameters = new NavigationParameters();
            // The outgoing keys are the PARAM_ variants, not the keys read in OnNavigatedTo.
            parameters.Add(NavigationParametersKeys.PARAM_DEVICE_TYPE, mDeviceType);
            parameters.Add(NavigationParametersKeys.PARAM_MEASURE_CATEGORY, mMeasurementCategory);
            await navigationService.NavigateAsync("AddDevicePage", parameters);
        }
        
        /// <summary>
        /// Deletes the device by its application device serial, then reloads the user's devices for
        /// this type and wraps each one in a BluetoothSoldadexDevice, so the list reflects what the
        /// service returns. Every failure path shows the same translated message with the device
        /// alias on a second line.
        /// </summary>
        void DeleteDevice(BluetoothSoldadexDevice device)
        {
            IApplicationDeviceService applicationDeviceService = DependencyService.Retrieve<IApplicationDeviceService>();
            
            try
            {
                userDialogs.ShowLoading();

                // Waited for, so the list reloads after the deletion and its failures are caught below.
                applicationDeviceService.DeleteApplicationDeviceAsync(device.ApplicationDevice.ApplicationDeviceSerial).GetAwaiter().GetResult();

                Devices = applicationDeviceService.GetUserDevicesAsync(SoldadexDeviceHelper.GetDeviceSerial(mDeviceType))
                        .Result
                        .ConvertAll(apD => new BluetoothSoldadexDevice(apD));
                
                Init();
            }
            catch (EntityNotDeletedError e)
            {
                Debug.WriteLine(e.StackTrace);
                userDialogs.Alert(Translator.Instance.Translate("error_deleting_device") + "\n" + device.Alias, "Ok");
            }
            catch (BadRequestError e)
            {
                Debug.WriteLine(e.StackTrace);
                userDialogs.Alert(Translator.Instance.Translate("error_deleting_device") + "\n" + device.Alias, "Ok");
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.StackTrace);
                userDialogs.Alert(Translator.Instance.Translate("error_deleting_device") + "\n" + device.Alias, "Ok");
            }
            finally
            {
                // Hides the loading overlay shown at the start, whether or not the deletion
                // worked.
                userDialogs.HideLoading();
            }
        }
        
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // These are direct casts, so each parameter has to be present with the expected type.
            Devices = (List<BluetoothSoldadexDevice>) parameters[NavigationParametersKeys.DEVICES];
            mDeviceType = (SoldadexDeviceHelper.DeviceType) parameters[NavigationParametersKeys.DEVICE_TYPE];
            mMeasurementCategory = (MeasurementCategory) parameters[NavigationParametersKeys.MEASUREMENT_CATEGORY];
            
            Init();
        }
    }
}
