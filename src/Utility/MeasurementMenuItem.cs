/*
 * Menu item tied to a measurement category by a string id, on top of BaseMenuItem's title and
 * icon.
 */
namespace LiveCapture.Utility
{
    public class MeasurementMenuItem : BaseMenuItem
    {
        private string _measurementCategoryId;

        public string MeasurementCategoryId
        {
            set => _measurementCategoryId = value;
        }
    }

}
