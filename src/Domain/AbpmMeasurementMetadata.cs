/*
 * Metadata sent with an ABPM measurement: patient and device identifiers, the nested holter
 * session value, notes and the linked Measurement, with the recording time serialized through
 * UtcDateTimeConverter.
 */
using LiveCapture.Helpers;
using Newtonsoft.Json;
using System;

namespace LiveCapture.Domain
{
    public class AbpmMeasurementMetadata : DomainBase
    {
        [JsonProperty("patientId")]
        public string PatientId { get; set; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("abpmHolterValue")]
        public AbpmHolterValue AbpmHolterValue { get; set; }

        [JsonProperty("recordingDateTime")]
        [JsonConverter(typeof(UtcDateTimeConverter))]
        public DateTime RecordingDateTime { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonProperty("measurement")]
        public Measurement Measurement { get; set; }
    }
}
