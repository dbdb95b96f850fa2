/*
 * Hosts StartRecordingViewModel and closes with a true dialog result when the view model reports
 * that recording has started.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCapture.Properties;
using LiveCapture.ViewModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace LiveCapture
{
    public partial class StartRecordingWindow : Window
    {
        public ObservableCollection<BluetoothDevice> BluetoothDevices { get; set; }
        public StartRecordingWindow()
        {
            InitializeComponent();
            var viewModel = new StartRecordingViewModel();
            viewModel.StartRecordingCompleted += (s,e) =>
            {
                // DialogResult and Close go through the application dispatcher, which runs them on
                // the UI thread whatever thread raised the event.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    DialogResult = true;
                    Close();
                });
                return;
            };

            DataContext = viewModel;

        }
    }
}
