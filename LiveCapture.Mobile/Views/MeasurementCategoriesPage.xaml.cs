/*
 * Code-behind whose constructor builds the page from its XAML markup.
 */
using Xamarin.Forms;

namespace LiveCapture.Views
{
    public partial class MeasurementCategoriesPage : ContentPage
    {
        public MeasurementCategoriesPage()
        {
            InitializeComponent();
        }
    }
}
