using System.Threading.Tasks;
using LiveCaptureCommons.API.Services;
using LiveCaptureCommons.Domain;
using Prism.Navigation;
using Xamarin.Forms;

namespace LiveCapture.ViewModels
{
    /// <summary>The measurement a measurement page takes, and where it is stored.</summary>
    public abstract partial class BaseMeasurementViewModel
    {
        protected CurrentMeasurement measurement = new CurrentMeasurement();

        protected MeasurementCategory mMeasurementCategory => measurementCategory;

        protected BaseMeasurementViewModel(INavigationService navigationService) : base(navigationService)
        {
        }

        /// <summary>Stores the measurement for the current patient with the page's values and date.</summary>
        private void storeMeasurement()
        {
            measurement.Device = settings.CurrentDevice;
            measurement.Patient = settings.CurrentPatient;
            measurement.MeasurementCategory = measurementCategory;
            measurement.MeasurementValues = GetMeasurementValues();
            measurement.CreationDate = measurement.LastUpdateDate = GetMeasurementDate();
            connectionService.Manager.LibrarySaveOrDeleteDataAsync(measurement).GetAwaiter().GetResult();
        }

        /// <summary>The patient as the server holds them.</summary>
        protected Task<User> getRealtedPatientAsync(User patient)
        {
            return DependencyService.Get<PatientService>().GetPatientAsync(patient.TaxCode);
        }
    }
}
