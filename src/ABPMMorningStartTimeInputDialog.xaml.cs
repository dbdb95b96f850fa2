using System;
using System.Globalization;
using System.Windows;

namespace LiveCapture
{
    /// <summary>
    /// Asks, before an ABPM upload, the local time at which the patient's morning began.
    /// </summary>
    public partial class ABPMMorningStartTimeInputDialog : Window
    {
        public TimeSpan MorningStartTime { get; private set; }

        public ABPMMorningStartTimeInputDialog()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (!TimeSpan.TryParseExact(timeTextBox.Text, @"hh\:mm", CultureInfo.InvariantCulture, out var time))
            {
                MessageBox.Show("HH:mm");
                return;
            }
            MorningStartTime = time;
            DialogResult = true;
        }
    }
}
