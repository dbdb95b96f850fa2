using Newtonsoft.Json;
using static LiveCapture.Helpers.DomainHelper;
using LiveCapture.Helpers;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.MeasurementType
    /// </summary>
    public class MeasurementType : DomainBase
    {
        /// <summary>
        /// A type not yet known, until a device says what it measures.
        /// </summary>
        public static readonly MeasurementType Unknown = new MeasurementType();

        #region JSON Serialized fields


        /// <summary>
        /// Field name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Field color
        /// </summary>
        [JsonProperty("color")]
        public string Color { get; set; }
        /// <summary>
        /// Field measurementCategory
        /// </summary>
        [JsonProperty("measurementCategory")]
        public MeasurementCategory MeasurementCategory { get; set; }

        #endregion



    }
}
