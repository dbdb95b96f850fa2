/*
 * Code-behind for an Rg.Plugins.Popup page, built from its XAML markup.
 */
using Rg.Plugins.Popup.Pages;

namespace LiveCapture.Views
{
    public partial class SelectBluetoothDevicePopupPage : PopupPage
    {
        public SelectBluetoothDevicePopupPage()
        {
            InitializeComponent();
        }
    }
}
