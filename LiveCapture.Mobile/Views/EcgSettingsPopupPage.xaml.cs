/*
 * Code-behind for an Rg.Plugins.Popup page, built from its XAML.
 */
using Rg.Plugins.Popup.Pages;

namespace LiveCapture.Views
{
    public partial class EcgSettingsPopupPage : PopupPage
    {
        public EcgSettingsPopupPage()
        {
            InitializeComponent();
        }
    }
}
