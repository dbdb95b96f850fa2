/*
 * Loads the app's stored settings into picker indices each time the preferences page appears, and
 * writes them back when the user saves. Every stored string setting becomes a two-way choice:
 * index 0 is the first option and index 1 is the other, and the save step turns each index back
 * into a string. Measurement category check states are saved alongside. Saving also can open the
 * weight scale sensor, notify about a language change, and reset navigation to the home page.
 */
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using LiveCapture.Resx;
using LiveCapture.Services;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Interfaces;
using Prism.AppModel;
using Prism.Commands;
using Prism.Navigation;
using Prism.Plugin.Popups;
using Rg.Plugins.Popup.Contracts;
using Xamarin.Forms;

namespace LiveCapture.ViewModels
{
    public class PreferencesViewModel : ViewModelBase, IPageLifecycleAware
    {
        /// <summary>
        /// Checked states from these items are written to the settings service one category at a
        /// time on save.
        /// </summary>
        private ObservableCollection<CheckableMeasurementCategory> checkableMeasurementCategories;
        public ObservableCollection<CheckableMeasurementCategory> CheckableMeasurementCategories
        {
            get => checkableMeasurementCategories;
            set
            {
                SetProperty(ref checkableMeasurementCategories, value);
            }
        }

        public DelegateCommand SaveCommand { get; }

        public PreferencesViewModel(INavigationService navigationService) : base(navigationService)
        {
            CheckableMeasurementCategories = new ObservableCollection<CheckableMeasurementCategory>();
            SaveCommand = new DelegateCommand(SaveClickedAsync);
        }

        /// <summary>
        /// Each selected index field below holds 0 or 1, the position in a two-option picker. The
        /// save method reads the fields directly rather than through the setters.
        /// </summary>
        private int selectedEcgType;
        public int SelectedEcgType
        {
            get => selectedEcgType;
            set
            {
                SetProperty(ref selectedEcgType, value);
            }
        }

        private int selectedShowRealTimeEcg;
        public int SelectedShowRealTimeEcg
        {
            get => selectedShowRealTimeEcg;
            set
            {
                SetProperty(ref selectedShowRealTimeEcg, value);
            }
        }

        private int selectedShowInitialEcgWarning;
        public int SelectedShowInitialEcgWarning
        {
            get => selectedShowInitialEcgWarning;
            set
            {
                SetProperty(ref selectedShowInitialEcgWarning, value);
            }
        }

        private int selectedLanguage;
        public int SelectedLanguage
        {
            get => selectedLanguage;
            set
            {
                SetProperty(ref selectedLanguage, value);
            }
        }

        private int selectedTemperatureUnit;
        public int SelectedTemperatureUnit
        {
            get => selectedTemperatureUnit;
            set
            {
                SetProperty(ref selectedTemperatureUnit, value);
            }
        }

        private int selectedGlucoseAndCholesterolUnit;
        public int SelectedGlucoseAndCholesterolUnit
        {
            get => selectedGlucoseAndCholesterolUnit;
            set
            {
                SetProperty(ref selectedGlucoseAndCholesterolUnit, value);
            }
        }

        private int selectedWeightUnit;
        public int SelectedWeightUnit
        {
            get => selectedWeightUnit;
            set
            {
                SetProperty(ref selectedWeightUnit, value);
            }
        }

        private int selectedBloodPressureType;
        public int SelectedBloodPressureType
        {
            get => selectedBloodPressureType;
            set
            {
                SetProperty(ref selectedBloodPressureType, value);
            }
        }

        private int selectedWeightScaleType;
        public int SelectedWeightScaleType
        {
            get => selectedWeightScaleType;
            set
            {
                SetProperty(ref selectedWeightScaleType, value);
            }
        }

        /// <summary>
        /// Runs from OnAppearing, so it runs again on every return to the page. Any picker changes
        /// that were not saved are replaced by the stored values.
        /// </summary>
        private void Init()
        {
            SetCurrentPreferenceValues();
        }

        /// <summary>
        /// The mapping is lenient in one direction. Any stored value other than the one tested
        /// falls to the other index. For example, an unset ECG type gives index 1, which the next
        /// save stores as Three.
        /// </summary>
        private void SetCurrentPreferenceValues()
        {
            var settingsService = App.UnityContainer.Resolve<ISettingsService>();

            SelectedShowRealTimeEcg = settingsService.GetPreference(AppConstants.ShowRealTimeEcg) == AppConstants.Yes ? 0 : 1;
            SelectedShowInitialEcgWarning =
                settingsService.GetPreference(AppConstants.ShowInitialEcgWarning) == AppConstants.Yes ? 0 : 1;

            var ecgTypePref = settingsService.GetPreference(AppConstants.EcgType);
            SelectedEcgType = ecgTypePref == AppConstants.Conventional ? 0 : 1;

            SelectedWeightScaleType = settingsService.GetPreference(AppConstants.WeightScaleType) == AppConstants.Bluetooth ? 0 : 1;

            var languagePref = settingsService.GetPreference(AppConstants.Language);
            // This test is reversed compared with the others. German gives 1 and any other value
            // gives 0, which matches the save mapping where 0 means English.
            SelectedLanguage = languagePref == AppConstants.German ? 1 : 0;

            var temperaturePref = settingsService.GetPreference(AppConstants.PreferredTemperatureUnit);
            SelectedTemperatureUnit = temperaturePref == AppConstants.Celsius ? 0 : 1;

            var glucoseAndCholesterolPref = settingsService.GetPreference(AppConstants.PreferredGlucoseAndCholesterolUnit);
            // Two stored units map to index 0, but saving index 0 always writes
            // MilligramPerDecilitre. A stored KilogramPerLitre is therefore replaced by
            // MilligramPerDecilitre after the next save.
            if (glucoseAndCholesterolPref == AppConstants.MilligramPerDecilitre ||
            glucoseAndCholesterolPref == AppConstants.KilogramPerLitre)
            {
                SelectedGlucoseAndCholesterolUnit = 0;
            }
            else
            {
                SelectedGlucoseAndCholesterolUnit = 1;
            }

            var weightPref = settingsService.GetPreference(AppConstants.PreferredWeightUnit);
            SelectedWeightUnit = weightPref == AppConstants.Kilogram ? 0 : 1;

            var bloodPreference = settingsService.GetPreference(AppConstants.BloodPreferredType);
            SelectedBloodPressureType = bloodPreference == AppConstants.MillimeterOfMercury ? 0 : 1;
        }

        public void OnAppearing()
        {
            Init();
        }

        public void OnDisappearing()
        {
        }

        /// <summary>
        /// Order matters. The popup is closed first, then the loading indicator covers all of the
        /// writes and the optional sensor call. It is hidden before any alert or navigation.
        /// </summary>
        private async void SaveClickedAsync()
        {
            await App.UnityContainer.Resolve<IPopupNavigation>().PopAsync(true);

            bool setNewLanguage = false;
            var settingsService = App.UnityContainer.Resolve<ISettingsService>();

            UserDialogs.Instance.ShowLoading();

            foreach (var category in checkableMeasurementCategories)
            {
                settingsService.SetIsCategoryChecked(category.Category, category.IsChecked);
            }

            settingsService.SetPreference(AppConstants.EcgType, selectedEcgType == 0 ?
                AppConstants.Conventional : AppConstants.Three);
            settingsService.SetPreference(AppConstants.ShowRealTimeEcg, selectedShowRealTimeEcg == 0 ?
                AppConstants.Yes : AppConstants.No);
            settingsService.SetPreference(AppConstants.ShowInitialEcgWarning, selectedShowInitialEcgWarning == 0 ?
                AppConstants.Yes : AppConstants.No);

            settingsService.SetPreference(AppConstants.WeightScaleType, selectedWeightScaleType == 0 ?
                AppConstants.Bluetooth : AppConstants.Manual);

            // The previous language must be read before SetPreference overwrites it. Read
            // afterwards, it would always equal newLang, and no change would ever be detected.
            var prevLang = settingsService.GetPreference(AppConstants.Language);
            var newLang = selectedLanguage == 0 ? AppConstants.English : AppConstants.German;
            settingsService.SetPreference(AppConstants.Language, newLang);

            settingsService.SetPreference(AppConstants.PreferredTemperatureUnit, selectedTemperatureUnit == 0 ?
                AppConstants.Celsius : AppConstants.Fahrenheit);

            // The unit and its conversion direction are written as a pair. Index 0 stores mg/dL
            // with ToOtherUnit, and index 1 stores mmol/L with ToMgPerdL.
            if (selectedGlucoseAndCholesterolUnit == 0)
            {
                settingsService.SetPreference(AppConstants.PreferredGlucoseAndCholesterolUnit, AppConstants.MilligramPerDecilitre);
                settingsService.SetPreference(AppConstants.PreferredGlucoseAndCholesterolConversion, AppConstants.ToOtherUnit);
            }
            else
            {
                settingsService.SetPreference(AppConstants.PreferredGlucoseAndCholesterolUnit, AppConstants.MmolPerLitre);
                settingsService.SetPreference(AppConstants.PreferredGlucoseAndCholesterolConversion, AppConstants.ToMgPerdL);
            }

            settingsService.SetPreference(AppConstants.PreferredWeightUnit, selectedWeightUnit == 0 ?
                AppConstants.Kilogram : AppConstants.Lbs);

            settingsService.SetPreference(AppConstants.BloodPreferredType, selectedBloodPressureType == 0 ?
                AppConstants.MillimeterOfMercury : AppConstants.KilopascalPreference);


            if (prevLang != newLang)
            {
                setNewLanguage = true;
            }

            // Index 0 is the value saved above as Bluetooth, so the sensor is opened only for the
            // wireless scale. It is awaited while the loading indicator is still shown.
            if (selectedWeightScaleType == 0)
            {
                await App.UnityContainer.Resolve<IDeviceControlService>().OpenWeightScaleSensor();
            }

            UserDialogs.Instance.HideLoading();

            if (setNewLanguage)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The alert is not awaited, and its text is built from AppResources before
                    // Culture is changed. The message therefore appears in the previous language,
                    // and the culture switch happens without waiting for the user to dismiss it.
                    _ = UserDialogs.Instance.AlertAsync(AppResources.SelectedLanguage + " " + AppResources.RestartApp + ".");

                    //Set appropriate language
                    AppResources.Culture = (newLang == AppConstants.German) ? AppConstants.GermanLanguageCulture : AppConstants.DefaultLanguageCulture;
                });
            }

            // In Prism, a path starting with "/" replaces the whole navigation stack, so the user
            // cannot go back to the preferences page.
            Device.BeginInvokeOnMainThread(async () => await NavigationService.NavigateAsync("/NavigationPage/HomePage",animated : true));
        }
    }
}
