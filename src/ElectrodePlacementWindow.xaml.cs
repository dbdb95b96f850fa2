using System.Windows;

namespace LiveCapture
{
    /// <summary>
    /// Tells how to place the electrodes once a Holter ECG is initialized.
    /// </summary>
    public partial class ElectrodePlacementWindow : Window
    {
        public ElectrodePlacementWindow()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
