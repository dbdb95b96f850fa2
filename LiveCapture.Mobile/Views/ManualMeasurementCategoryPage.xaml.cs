/*
 * Code-behind whose constructor builds this page from its XAML markup.
 */
using Xamarin.Forms;

namespace LiveCapture.Views
{
    public partial class ManualMeasurementCategoryPage : ContentPage
    {
        public ManualMeasurementCategoryPage()
        {
            InitializeComponent();
        }
    }
}
