using Newtonsoft.Json;
using System;
using static LiveCapture.Helpers.DomainHelper;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.MeasurementMetadata
    /// </summary>
    public class MeasurementMetadata : DomainBase
    {
        #region JSON Serialized fields


        /// <summary>
        /// Field patientId
        /// </summary>
        [JsonProperty("patientId")]
        public string PatientId { get; set; }

        /// <summary>
        /// Field deviceId
        /// </summary>
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Field additionalValues
        /// </summary>
        [JsonProperty("additionalValues")]
        public string AdditionalValues { get; set; }

        /// <summary>
        /// Field recordingDateTime
        /// </summary>
        [JsonProperty("recordingDateTime")]
        [JsonConverter(typeof(Helpers.UtcDateTimeConverter))]
        public DateTime RecordingDateTime { get; set; }

        /// <summary>
        /// Field notes
        /// </summary>
        [JsonProperty("notes")]
        public string Notes { get; set; }
        /// <summary>
        /// Field measurement
        /// </summary>
        [JsonProperty("measurement")]
        public Measurement Measurement { get; set; }

        #endregion
    }
}
