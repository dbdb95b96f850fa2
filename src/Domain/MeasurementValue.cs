using Newtonsoft.Json;
using static LiveCapture.Helpers.DomainHelper;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.MeasurementValue
    /// </summary>
    public class MeasurementValue : DomainBase
    {
        #region JSON Serialized fields


        /// <summary>
        /// Field value
        /// </summary>
        [JsonProperty("value")]
        public decimal Value { get; set; }
        /// <summary>
        /// Field measurementType
        /// </summary>
        [JsonProperty("measurementType")]
        public MeasurementType MeasurementType { get; set; }

        #endregion

    }
}
