/*
 * Asks for free-text notes in a centred window. Send stores the text in Notes only when it is
 * non-empty. Skip sets Notes to null. Both close the window with DialogResult true, so a caller
 * can tell the two apart only by whether Notes is null.
 */
using System.Windows;
using System.Windows.Controls;

namespace LiveCapture
{
    /// <summary>
    /// Logica di interazione per InsertNotesWindow.xaml
    /// </summary>
    public partial class InsertNotesWindow : Window
    {
        public string Notes { get; set; }

        public InsertNotesWindow()
        {
            InitializeComponent();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void sendNotesButton_Click(object sender, RoutedEventArgs e)
        {
            // Only null or empty text is rejected here, so text made only of spaces is accepted
            // and sent as notes.
            if (string.IsNullOrEmpty(notesTextBox.Text))
            {
                MessageBox.Show("Inserire un testo");
                return;
            }
            Notes = notesTextBox.Text;
            DialogResult = true;
            Close();
        }

        private void skipNotesButton_Click(object sender, RoutedEventArgs e)
        {
            Notes = null;
            DialogResult = true;
            Close();
        }
    }
}
