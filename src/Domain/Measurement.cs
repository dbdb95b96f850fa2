/*
 * A measurement exchanged as JSON: date, category, values, patient, reports, user group, notes and
 * metadata, plus the in-memory properties IsOffline, HasMedicalReports and EcgData.
 * CreateLongEcgMeasurement builds the fixed-category form used for long ECG recordings.
 */
using LiveCapture.Helpers;
using LiveCapture.Network;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LiveCapture.Domain
{
    public class Measurement : DomainBase
    {
        [JsonProperty("date")]
        [JsonConverter(typeof(UtcDateTimeConverter))]
        public DateTime Date { get; set; }

        [JsonProperty("measurementCategory")]
        public MeasurementCategory MeasurementCategory { get; set; }

        [JsonProperty("measurementValues")]
        public List<MeasurementValue> MeasurementValues { get; set; }

        [JsonProperty("patient")]
        public User Patient { get; set; }

        [JsonProperty("medicalReports")]
        public List<MedicalReport> MedicalReports { get; set; }

        [JsonProperty("userGroup")]
        public UserGroup UserGroup { get; set; }

        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonProperty("metadata")]
        public MeasurementMetadata Metadata { get; set; }

        public bool IsOffline { get; set; }

        /// <summary>
        /// Returns false both for a null list and for an empty one.
        /// </summary>
        public bool HasMedicalReports { get { return MedicalReports != null && MedicalReports.Count > 0; } }

        public RestMultipart EcgData { get; set; }

        /// <summary>
        /// Sets the category and the single value's measurement type from fixed ids, with code
        /// ECGL. The bpm argument becomes that one value, and the ECG payload goes in EcgData.
        /// Patient, user group, reports, notes and metadata are left null.
        /// </summary>
        public static Measurement CreateLongEcgMeasurement(DateTime measurementDate, RestMultipart ecgData, decimal bpm)
        {
            return new Measurement
            {
                Date = measurementDate,
                MeasurementCategory = new MeasurementCategory { Id = "f04b8a96-0d86-494b-897a-c23a327c197c", Code = "ECGL" },
                MeasurementValues = new List<MeasurementValue> {
                    new MeasurementValue {
                        MeasurementType = new MeasurementType { Id = "9f17211c-c9f9-4408-9cdc-c563df59e965" },
                        Value = bpm,
                    }
                },
                EcgData = ecgData
            };
        }
    }
}
