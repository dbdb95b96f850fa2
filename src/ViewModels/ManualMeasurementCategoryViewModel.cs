/*
 * Saves a measurement whose values are entered by hand. Each navigation to the page gives it a
 * fresh, empty value collection. Save fills in the creation data for a new measurement or only
 * updates the timestamp for an existing one, and then stores it through the connection manager. On
 * success it confirms and goes back.
 */
using LiveCapture.Utility;
using LiveCapture.Views;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LiveCapture.ViewModels {
    public class ManualMeasurementCategoryViewModel : BaseMeasurementViewModel, INavigationAware {

        private ObservableCollection<MeasurementValue> measurementValues;

        /// <summary>
        /// Set to Diastolik while Save runs and back to None once the library save returns. If an
        /// exception occurs first, it stays Diastolik.
        /// </summary>
        protected MandatoryMeasurementField mMandatoryField;

        public ObservableCollection<MeasurementValue> MeasurementValues { get => measurementValues; set => SetProperty(ref measurementValues, value); }

        public DelegateCommand SaveCommand { get; private set; }

        public ManualMeasurementCategoryViewModel(INavigationService navigationService) : base(navigationService) {
            SaveCommand = new DelegateCommand(Save);
        }

        private void Init() {
            PrepareMeasurementValues();
        }
        /// <summary>
        /// An Id of 0 marks a measurement that has not been stored yet. Only then are the device,
        /// the related patient, both dates and the category filled in.
        /// </summary>
        async void Save() {
            try {
                // Check diastolik value is mandatory
                mMandatoryField = MandatoryMeasurementField.Diastolik;

                // Check if this measurement is new added
                if (measurement.Id == 0) {
                    measurement.Device = settings.CurrentDevice;
                    measurement.Patient = await getRealtedPatientAsync(settings.CurrentPatient);

                    measurement.CreationDate = DateTime.Now;
                    measurement.LastUpdateDate = DateTime.Now;
                    measurement.MeasurementCategory = mMeasurementCategory;
                } else {
                    measurement.LastUpdateDate = DateTime.Now;
                }
                measurement.MeasurementValues = GetMeasurementValues();
                // PerformOperationAsync is awaited before the save call.
                await connectionService.Manager.PerformOperationAsync();

                bool isSuccess = await connectionService.Manager.LibrarySaveOrDeleteDataAsync(measurement);

                mMandatoryField = MandatoryMeasurementField.None;

                // The current measurement is stored in settings whether or not the save succeeded.
                // The alert and the return navigation happen only on success.
                settings.CurrentMeasurement = measurement;
                if (isSuccess == true) {
                    await App.Current.MainPage.DisplayAlert("Kaydedildi", "İşlem başarılı oldu.", Constants.AlertOK);
                    await NavigationService.GoBackAsync();
                }
            } catch {
                await App.Current.MainPage.DisplayAlert("Hata", "İşlem başarısız oldu.", Constants.AlertOK);
            }
        }

        private void PrepareMeasurementValues() {
            MeasurementValues = new ObservableCollection<MeasurementValue>();
        }

        public void OnNavigatedFrom(INavigationParameters parameters) {
        }
        public void OnNavigatedTo(INavigationParameters parameters) {
            MeasurementCategory = parameters.GetValue<MeasurementCategory>(nameof(MeasurementCategory));
            Init();
        }

        protected override List<MeasurementValue> GetMeasurementValues() => measurementValues.ToList();

        protected override DateTime GetMeasurementDate() => DateTime.Now;
    }
}
