/*
 * Backs the popup for choosing a Bluetooth device. It exposes the device list and the selected
 * device as bindable properties, and holds a TaskCompletionSource<BTDevice> through which the
 * chosen device goes back to the caller.
 */
using LiveCaptureCommons.Bluetooth;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace LiveCapture.ViewModels.Popups
{
    public class SelectBluetoothDevicePopupViewModel : ViewModelBase, INavigatedAware
    {
        private List<BTDevice> devices;
        public List<BTDevice> Devices
        {
            get => devices;
            set { SetProperty(ref devices, value); }
        }
        private BTDevice selectedDevice;

        public BTDevice SelectedDevice
        {
            get => selectedDevice;
            set
            {
                SetProperty(ref selectedDevice, value);
            }
        }
        /// <summary>
        /// The command takes the tapped device as its parameter.
        /// </summary>
        public DelegateCommand<BTDevice> SetTaskCompletedCommand { get; }

        private TaskCompletionSource<BTDevice> mTaskCompletation;

        public SelectBluetoothDevicePopupViewModel(INavigationService navigationService) : base(navigationService)
        {
            SetTaskCompletedCommand = new DelegateCommand<BTDevice>(device =>
            {
                mTaskCompletation?.TrySetResult(device);
                NavigationService.GoBackAsync();
            });
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            mTaskCompletation = parameters[PopupNavigationService.PARAMETER_TASK_COMPLETION] as TaskCompletionSource<BTDevice>;
            Devices = parameters[Const.NavBluetoothDevices] as List<BTDevice>;
        }
    }
}
