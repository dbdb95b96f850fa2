/*
 * Stores preferences as strings in the Xamarin.Forms application properties and starts a save
 * after each change.
 */
using LiveCapture.Domain;
using LiveCaptureCommons.Interfaces;
using Xamarin.Forms;

namespace LiveCapture.Services
{
    /// <summary>Keeps the preferences in the application's properties, which the phone stores.</summary>
    public class SettingsService : ISettingsService
    {
        public string GetPreference(string key)
        {
            // A missing key or a value that is not a string gives null.
            return Application.Current.Properties.TryGetValue(key, out var value) ? value as string : null;
        }

        public void SetPreference(string key, string value)
        {
            Application.Current.Properties[key] = value;
            // The save is not awaited, so the call returns before the properties are written to
            // disk.
            _ = Application.Current.SavePropertiesAsync();
        }

        public void SetIsCategoryChecked(MeasurementCategory category, bool isChecked)
        {
            // The flag is stored as bool text under "category_checked_" plus the id, for example
            // "True" under "category_checked_7".
            SetPreference($"category_checked_{category.Id}", isChecked.ToString());
        }
    }
}
