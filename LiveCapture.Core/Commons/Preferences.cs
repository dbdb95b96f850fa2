using LiveCapture.Domain;
using System.Threading.Tasks;

namespace LiveCaptureCommons.Interfaces
{
    /// <summary>The phone app's stored preferences, as text under a key.</summary>
    public interface ISettingsService
    {
        string GetPreference(string key);
        void SetPreference(string key, string value);
        void SetIsCategoryChecked(MeasurementCategory category, bool isChecked);
    }

    /// <summary>The phone's own sensors, which the phone platform hands to the app.</summary>
    public interface IDeviceControlService
    {
        Task OpenWeightScaleSensor();
    }
}

namespace LiveCaptureCommons.Domain
{
    /// <summary>A measurement category with the check box the user sets for it.</summary>
    public class CheckableMeasurementCategory
    {
        public CheckableMeasurementCategory(MeasurementCategory category)
        {
            Category = category;
        }

        public MeasurementCategory Category { get; }
        public bool IsChecked { get; set; }
    }
}
