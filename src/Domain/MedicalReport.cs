using Newtonsoft.Json;
using System;
using static LiveCapture.Helpers.DomainHelper;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.MedicalReport
    /// </summary>
    public class MedicalReport : DomainBase
    {
        #region JSON Serialized fields


        /// <summary>
        /// Field date
        /// </summary>
        [JsonProperty("date")]
        [JsonConverter(typeof(Helpers.UtcDateTimeConverter))]
        public DateTime Date { get; set; }
        /// <summary>
        /// Field notes
        /// </summary>
        [JsonProperty("notes")]
        public string Notes { get; set; }

        /// <summary>
        /// Field doctor
        /// </summary>
        [JsonProperty("doctor")]
        public User Doctor { get; set; }
        /// <summary>
        /// Field measurement
        /// </summary>
        [JsonProperty("measurement")]
        public Measurement Measurement { get; set; }

        #endregion

    }
}
