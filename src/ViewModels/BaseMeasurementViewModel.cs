/*
 * Shared base for measurement pages: when a page is navigated to, it runs storeMeasurement on a
 * task-pool thread, and each subclass supplies the measurement values and the measurement date
 * through the two abstract methods.
 */
using LiveCapture.Services;
using LiveCaptureCommons;
using LiveCaptureCommons.Domain;
using LiveCaptureCommons.Services;
using LiveCaptureLegacy.Services;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UserDialog = Acr.UserDialogs.UserDialogs;

namespace LiveCapture.ViewModels
{
    public abstract partial class BaseMeasurementViewModel : ViewModelBase, INavigationAware, INavigatedAware
    {

        private MeasurementCategory measurementCategory;

        /// <summary>
        /// Write-only; the category is kept in a private field for use inside this class.
        /// </summary>
        public MeasurementCategory MeasurementCategory { set => this.measurementCategory = value; }

        protected List<MeasurementType> mMeasurementTypes;
        protected List<MeasurementType> mScalarMeasurementTypes;
        protected List<MeasurementType> mCalculatedMeasurementTypes;
        protected Dictionary<string, Threshold> mNormalThresholds;


        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        /// <summary>
        /// Awaiting the StartNew task makes an exception from storeMeasurement rethrow in this
        /// async void method instead of staying on the task.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            await Task.Factory.StartNew(() => this.storeMeasurement());
        }

        protected abstract List<MeasurementValue> GetMeasurementValues();

        protected abstract DateTime GetMeasurementDate();
    }
}
