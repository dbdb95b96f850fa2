/*
 * Backs the page that starts a Holter ECG recording from a Bluetooth device. It exposes the device
 * list's visibility, the chosen device and the found devices as bindable properties, and as an
 * IBluetoothEcgCallback it receives discovery events through OnDeviceFound and
 * OnDiscoveryFinished.
 */
using LiveCapture.ViewModels.Popups;
using LiveCapture.Views.Popups;
using LiveCaptureCommons.Bluetooth;
using LiveCaptureCommons.General;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System.Collections.ObjectModel;


namespace LiveCapture.ViewModels
{
    public class StartHolterEcgRecordingPageViewModel : ViewModelBase, IBluetoothEcgCallback
    {
        private bool deviceListVisible = false;
        public bool DeviceListVisible
        {            
            set 
            { 
                SetProperty(ref deviceListVisible, value); 
            }
        }

        private BTDevice selectedDevice = null;
        public BTDevice SelectedDevice
        {
            set
            {
                SetProperty(ref selectedDevice, value);
            }
        }

        private ObservableCollection<BTDevice> devices;
        public ObservableCollection<BTDevice> Devices
        {
            get { return devices; }
            // Only this view model can replace the collection, and replacing it raises a change
            // notification so the bound list picks up the new instance.
            private set
            {
                SetProperty(ref devices, value);
            }
        }
        public DelegateCommand StartCommand{ get; }
        private readonly IBluetoothEcgService mBluetoothService;
        bool mDeviceConnected = false;
        /// <summary>
        /// Because the field is static, all instances of this view model share one lock object.
        /// </summary>
        private static readonly object collectionLock = new object();

        public StartHolterEcgRecordingPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        public void OnDeviceFound(BTDevice device)
        {
        }

        public void OnDiscoveryFinished()
        {
            
        }

    }
}
