/*
 * Lets a doctor pick the working group for the session and stores it in
 * DoctorHelper.CurrentWorkingGroup, the static state that other screens read. The window lists
 * CurrentDoctor.UserGroups and, once the list items exist, preselects the group already stored,
 * matched by Id. Confirming with a selection stores that group and closes the dialog; without a
 * selection the window shows a message and stays open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Properties;

namespace LiveCapture
{
    /// <summary>
    /// Interaction logic for WorkingGroupWindow.xaml
    /// </summary>
    public partial class WorkingGroupWindow
    {
        public WorkingGroupWindow()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Called after InitializeComponent because it uses userGroupsListBox, which that call
            // creates.
            Initialize();
        }

        private void Initialize()
        {
            // With a single group there is nothing to choose, so it is taken as the current group
            // and the window closes without showing the list, once it is shown as a dialog (only
            // then can DialogResult be set).
            if (DoctorHelper.CurrentDoctor.UserGroups.Count == 1)
            {
                // A doctor with no groups falls through to the list path with an empty list, where
                // OK can only show the selection message.
                DoctorHelper.CurrentWorkingGroup = DoctorHelper.CurrentDoctor.UserGroups[0];
                Loaded += (sender, e) =>
                {
                    DialogResult = true;
                    Close();
                };
                return;
            }

            // Set only on the multi-group path, because the single-group path never shows the
            // list.
            DataContext = this;
            userGroupsListBox.ItemsSource = DoctorHelper.CurrentDoctor.UserGroups;
            // Fires on each generator status change, and acts only once containers exist and a
            // group is already stored.
            userGroupsListBox.ItemContainerGenerator.StatusChanged += (sender, e) =>
            {
                if (userGroupsListBox.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated &&
                    DoctorHelper.CurrentWorkingGroup != null)
                {
                    // Matching by Id finds the group even when the stored object is a different
                    // instance from the one in the list.
                    var selectedItem = DoctorHelper.CurrentDoctor.UserGroups.FirstOrDefault(i =>
                        i.Id.Equals(DoctorHelper.CurrentWorkingGroup.Id));

                    if (selectedItem != null)
                    {
                        // get container, and check if it is null
                        var container = userGroupsListBox.ItemContainerGenerator.ContainerFromItem(selectedItem) as ListBoxItem;

                        if (container is null)
                        {
                            // The item's container may not exist yet. Forcing a layout pass
                            // generates it, and if it is still missing, nothing is preselected.
                            userGroupsListBox.UpdateLayout();

                            container = userGroupsListBox.ItemContainerGenerator.ContainerFromItem(selectedItem) as ListBoxItem;
                        }

                        if (container is object)
                            container.IsSelected = true;
                    }
                }
            };
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Logger.Info("Ok_Click");

            if (userGroupsListBox.SelectedItem is UserGroup group)
            {
                Logger.Info("Ok_Click - Selected working group: {0}", group.ToJson());

                // The group is stored before DialogResult is set, so it takes effect even if that
                // assignment fails.
                DoctorHelper.CurrentWorkingGroup = group;
                try
                {
                    // Setting DialogResult closes a window shown as a dialog. On a window not
                    // shown with ShowDialog it throws InvalidOperationException, which is ignored
                    // here, and the window stays open.
                    DialogResult = true;
                }
                catch (Exception) { }
            }
            else
            {
                Logger.Info("Ok_Click - Selected item isn't user group object");
                // The stored group is left unchanged and the window stays open for another choice.
                MessageBox.Show(Properties.Resources.SelectWorkingGroupNeeded, Properties.Resources.Attention, MessageBoxButton.OK);
            }
        }
    }
}
