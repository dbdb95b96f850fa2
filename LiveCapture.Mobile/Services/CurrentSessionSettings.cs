/*
 * Records the chosen patient in the shared UserSettings.
 */
using System.Threading.Tasks;
using LiveCaptureCommons.Services;

namespace LiveCapture.Services
{
    /// <summary>Sets the session's patient, and the working group when one is given.</summary>
    public class CurrentSessionSettings
    {
        private readonly UserSettings settings;

        public CurrentSessionSettings(UserSettings settings)
        {
            this.settings = settings;
        }

        public Task SetPatient(User patient, UserGroup userGroup = null)
        {
            settings.CurrentPatient = patient;
            // The patient is also placed on the current measurement, which must already exist.
            settings.CurrentMeasurement.Patient = patient;
            // When no group is given, the working group id stored earlier stays in place.
            if (userGroup != null) settings.CurrentWorkingUserGroupId = userGroup.Id;
            return Task.CompletedTask;
        }
    }
}
