/*
 * Shows a centered dialog whose view model does the patient check-in. On success the created
 * patient is exposed through NewPatient and the dialog closes with a true result. A failure only
 * shows a generic error and leaves the dialog open for another try.
 */
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Properties;
using System.Windows;
using System.Windows.Controls;

namespace LiveCapture
{
    public partial class RegistrationPatientWindow : Window
    {
        private readonly ViewModel.RegistrationPatientViewModel mViewModel;
        public Domain.User NewPatient { get; private set; }

        public RegistrationPatientWindow()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            mViewModel = new ViewModel.RegistrationPatientViewModel();
            mViewModel.CheckInCompleted += (sender, e) =>
            {
                NewPatient = e.Patient;
                DialogResult = true;
                Close();
            };
            mViewModel.CheckInFailed += (sender, e) =>
            {
                MessageBox.Show(Properties.Resources.GenericError, Properties.Resources.Attention, MessageBoxButton.OK, MessageBoxImage.Error);
            };

            DataContext = mViewModel;
            // The combo box selection is passed by hand to the view model command, with the
            // selected item as the command parameter.
            birthStateComboBox.SelectionChanged += (sender, e) => mViewModel.BirthStateSelectionChangedCommand.Execute(birthStateComboBox.SelectedItem);
        }
    }
}
