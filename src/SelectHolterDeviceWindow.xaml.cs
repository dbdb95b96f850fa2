/*
 * Offers three Holter device types and closes with the clicked one in SelectedDevice and a true
 * dialog result.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LiveCapture
{
    public partial class SelectHolterDeviceWindow : Window
    {
        public BaseHolterDevice SelectedDevice { get; set; }

        public SelectHolterDeviceWindow()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // A new instance of each device type is created every time the window opens.
            var devices = new List<BaseHolterDevice> {
                new SELNEZOHolterDevice(),
                new ECGMACHolterDevice(),
                new BenewareABPMHolterDevice()
            };
            deviceList.ItemsSource = devices;
        }

        public void Device_ItemClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListViewItem clickedItem)
            {
                // The item's content is the device object itself, since the list was filled with
                // them.
                SelectedDevice = clickedItem.Content as BaseHolterDevice;
                DialogResult = true;
                Close();
            }
        }
    }
}
