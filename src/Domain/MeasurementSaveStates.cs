/*
 * Result of saving a measurement, with out-of-range refusals kept separate from other failures.
 */
namespace LiveCapture.Domain
{
    public enum MeasurementSaveStates
    {
        Saved,
        CannotSaveMeasurement,
        CannotSaveOutOfRange
    }
}
