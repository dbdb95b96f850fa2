/*
 * Builds and drives the side menu of the master-detail shell. UpdateMenuItems rebuilds the item
 * list from the signed-in user's profile. Assigning SelectedMenuItem from the view triggers
 * navigation to that item's page, which becomes the new detail page. The menu list is shared state
 * between the rebuild methods and the navigation method and must exist before either runs.
 */
using LiveCapture.Utility;
using LiveCapture.Views;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;

namespace LiveCapture.ViewModels {
    public class MainMasterPageViewModel : ViewModelBase {
        /// <summary>
        /// NavigateAsync compares the selected item's Id with this value to send it to the password
        /// wizard instead of a detail page.
        /// </summary>
        private const string ChangePasswordMenuItemId = "changePasswordMenuItem";

        /// <summary>
        /// Must be non-null before UpdateMenuItems or any Add method runs, since they call Count,
        /// Any and Add on it directly.
        /// </summary>
        private ObservableCollection<MyMenuItem> menuItems;
        private MyMenuItem selectedMenuItem;

        public DelegateCommand<object> UpdateMenuItemsCommand { get; private set; }

        public string AppVersion { get => $"Versiyon {AppInfo.VersionString}.{AppInfo.BuildString}"; }
        public ObservableCollection<MyMenuItem> MenuItems { get => menuItems; set => SetProperty(ref menuItems, value); }
        /// <summary>
        /// Navigation only fires for a non-null value, so clearing the selection does not navigate.
        /// </summary>
        public MyMenuItem SelectedMenuItem {
            get => selectedMenuItem;
            set {
                SetProperty(ref selectedMenuItem, value);

                if (value != null) {
                    NavigateAsync();
                }
            }
        }

        /// <summary>
        /// Called last by AddDoctorMenuItems, so the logout entry ends the list.
        /// </summary>
        public MainMasterPageViewModel(INavigationService navigationService) : base(navigationService) {
            MenuItems = new ObservableCollection<MyMenuItem>();
            UpdateMenuItemsCommand = new DelegateCommand<object>(UpdateMenuItems);
            UpdateMenuItems(null);
        }

        private void AddCommonsMenuItems() {
            var logoutElement = new MyMenuItem {
                MenuIconSource = "logout.png",
                ElementName = "Çıkış Yap",
                NavigateTo = nameof(LogoutPage)
            };
            // Skips the entry when an item with the same Id is already in the list. The same guard
            // is used for every item below except the home item.
            if (menuItems.Any(x => x.Id == logoutElement.Id) == false) {
                menuItems.Add(logoutElement);
            }
        }
        /// <summary>
        /// Items appear in the menu in the order they are added: home, patient follow-up,
        /// measurement, report, notifications, the Bluetooth settings entry for the Doctor profile,
        /// and logout.
        /// </summary>
        private void AddDoctorMenuItems() {
            var home = new MyMenuItem {
                MenuIconSource = "ic_home_black_24dp.png",
                ElementName = "Ana Sayfa",
                NavigateTo = nameof(AddPatientPage)
            };
            menuItems.Add(home);
            var measurements = new MyMenuItem {
                MenuIconSource = "ic_measurement_48dp.png",
                ElementName = "Hasta Takibi",
                NavigateTo = nameof(FollowMeasurementPage)
            };
            if (menuItems.Any(x => x.Id == measurements.Id) == false) {
                menuItems.Add(measurements);
            }
            var measurementTypes = new MyMenuItem {
                MenuIconSource = "ic_measurement_48dp.png",
                ElementName = "Ölçüm Yap",
                NavigateTo = nameof(MeasurementCategoriesPage),
                NavigationParameters = new NavigationParameters { { "IsMeasurementButtonClicked", true } }
            };
            if (menuItems.Any(x => x.Id == measurementTypes.Id) == false) {
                menuItems.Add(measurementTypes);
            }
            var reportsList = new MyMenuItem {
                MenuIconSource = "ic_patient_48dp.png",
                ElementName = "Rapor",
                NavigateTo = nameof(ReportInformationPage)
            };
            if (menuItems.Any(x => x.Id == reportsList.Id) == false) {
                menuItems.Add(reportsList);
            }

            var notifications = new MyMenuItem {
                MenuIconSource = "ic_notification_blue.png",
                ElementName = "Bildirimler",
                NavigateTo = nameof(NotificationsPage)
            };
            if (menuItems.Any(x => x.Id == notifications.Id) == false) {
                menuItems.Add(notifications);
            }

            // The Bluetooth settings entry opens QrCodePage and is added only for the Doctor
            // profile.
            if (settings.ServerCurrentUser.Profile == EmployeeProfile.Doctor) {
                var bluetoothSettings = new MyMenuItem {
                    MenuIconSource = "ic_bluetooth_blue.png",
                    ElementName = "Bluetooth Ayarları",
                    NavigateTo = nameof(QrCodePage)
                };
                if (menuItems.Any(x => x.Id == bluetoothSettings.Id) == false) {
                    menuItems.Add(bluetoothSettings);
                }
            }
            AddCommonsMenuItems();
        }

        /// <summary>
        /// The parameter is ignored. The list is cleared and then filled only for the Doctor
        /// profile, so for any other profile the menu stays empty, including the logout entry.
        /// </summary>
        public void UpdateMenuItems(object parameter) {
            if (menuItems.Count > 0) menuItems.Clear();
            if (settings.ServerCurrentUser.Profile == EmployeeProfile.Doctor) {
                AddDoctorMenuItems();
            }

        }

        /// <summary>
        /// Builds an absolute URI that recreates the master page with the chosen page inside a
        /// NavigationPage as detail. For example, the report item gives
        /// "/MainMasterPage/NavigationPage/ReportInformationPage". Exceptions are only written to
        /// the debug output.
        /// </summary>
        async void NavigateAsync() {
            try {
                if (selectedMenuItem.Id == ChangePasswordMenuItemId) {
                    await NavigationService.NavigateAsync("CreateChangePasswordWizardWizardPage");
                } else {
                    await NavigationService.NavigateAsync($"/{nameof(MainMasterPage)}/NavigationPage/{selectedMenuItem.NavigateTo}", selectedMenuItem.NavigationParameters);
                }
            } catch (Exception ex) {
                Debug.WriteLine(ex.Message);
            }
        }
        async void UpdateAsync() {
        }
    }
}
