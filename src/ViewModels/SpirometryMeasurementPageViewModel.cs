/*
 * Receives spirometer discovery and connection callbacks and holds a device list and a selection
 * for binding. Both callbacks only write an empty debug line, and the navigation hooks do nothing.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using LiveCaptureCommons.MIR;
using Prism.Navigation;

namespace LiveCapture.ViewModels
{
    public class SpirometryMeasurementPageViewModel : ViewModelBase, INavigatedAware, ISpirobankCallbak
    {
        /// <summary>
        /// The field is readonly, so it can be assigned only in a constructor.
        /// </summary>
        private readonly ISpirobankSmart mService;

        private ObservableCollection<MirDeviceInfo> devices;
        public ObservableCollection<MirDeviceInfo> Devices { get => devices; private set => SetProperty(ref devices, value); }
        
        private MirDeviceInfo selectedDevice;
        public MirDeviceInfo SelectedDevice { get => selectedDevice; set => SetProperty(ref selectedDevice, value); }
        
        public SpirometryMeasurementPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Devices = new ObservableCollection<MirDeviceInfo>();
        }

        public void DeviceDiscovered(MirDeviceInfo deviceInfo)
        {
            Debug.WriteLine("");
        }

        public void DeviceConnected(MirBtDevice btDevice)
        {
            Debug.WriteLine("");
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
