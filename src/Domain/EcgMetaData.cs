/*
 * Metadata sent with an ECG recording: patient, device and client identifiers, signal count and
 * sampling rate, pulse, checksum, notes and the linked Measurement. The recording time is
 * serialized through UtcDateTimeConverter.
 */
using LiveCapture.Helpers;
using Newtonsoft.Json;
using System;

namespace LiveCapture.Domain
{
    public class EcgMetaData : DomainBase
    {
        [JsonProperty("patientId")]
        public string PatientId { get; set; }

        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        [JsonProperty("recordingDateTime")]
        [JsonConverter(typeof(UtcDateTimeConverter))]
        public DateTime RecordingDateTime { get; set; }

        [JsonProperty("numberOfSignals")]
        public int NumberOfSignals { get; set; }

        [JsonProperty("samplesPerSecond")]
        public int SamplesPerSecond { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonProperty("pulse")]
        public decimal Pulse { get; set; }
        
        [JsonProperty("checksum")]
        public long Checksum { get; set; }
        
        [JsonProperty("clientId")]
        public string ClientId { get; set; }

        [JsonProperty("measurement")]
        public Measurement Measurement { get; set; }
    }
}
