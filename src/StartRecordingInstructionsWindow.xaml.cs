/*
 * Tells the user the device is set up but recording has not started, and lets them open
 * StartRecordingWindow from here. Leaving is guarded: until the recording window has been opened
 * successfully, closing asks for confirmation. After a successful start the window closes by
 * itself.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCapture.Properties;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace LiveCapture
{
    public partial class StartRecordingInstructionsWindow : Window
    {
        /// <summary>
        /// Set while StartRecordingWindow is shown and kept set after a successful start, so the
        /// Close that follows skips the confirmation.
        /// </summary>
        private bool mStartRecordingWindowShows;

        public StartRecordingInstructionsWindow(string patientName)
        {
            InitializeComponent();
            text.Text = string.Format(Properties.Resources.InitCompletedButRecordingNotStarted, patientName);
        }

        private void StartRecordingButton_Click(object sender, RoutedEventArgs e)
        {
            // With Bluetooth off, a fixed message is shown and no recording window opens.
            if (!BluetoothHelper.CheckBluetoothStatus())
            {
                MessageBox.Show("Si prega di attivare il Bluetooth del PC");
                return;
            }
            var startRecordingWindow = new StartRecordingWindow();
            mStartRecordingWindowShows = true;
            var startRecordingResult = startRecordingWindow.ShowDialog();
            // A cancelled or failed start clears the flag, so a later close asks for confirmation
            // again.
            if (startRecordingResult == null || startRecordingResult.Value == false)
            {
                MessageBox.Show(Properties.Resources.OpCanceledHolterRegNotStarted, Properties.Resources.Attention);
                mStartRecordingWindowShows = false;
                return;
            }
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!mStartRecordingWindowShows)
            {
                var res = MessageBox.Show(Properties.Resources.HolterInitNotCompletedQuestion, Properties.Resources.Attention, MessageBoxButton.YesNo);
                if (res != MessageBoxResult.Yes)
                {
                    e.Cancel = true;
                }
            }

            base.OnClosing(e);
        }
    }
}
