/*
 * One blood-pressure reading from an ABPM holter, mapped to camelCase JSON names, with its
 * recording time written through UtcDateTimeConverter; ToString renders every field as a "Name =
 * value" line.
 */
using LiveCapture.Helpers;
using Newtonsoft.Json;
using System;
using System.Text;

namespace LiveCapture.Domain
{
    public class AbpmHolterMeasurement : DomainBase
    {
        [JsonProperty("sequenceNumber")]
        public Int16 SequenceNumber { get; set; }

        [JsonProperty("recordingDateTime")]
        [JsonConverter(typeof(UtcDateTimeConverter))]
        public DateTime RecordingDateTime { get; set; }

        [JsonProperty("systolic")]
        public Int16 Systolic { get; set; }

        [JsonProperty("diastolic")]
        public Int16 Diastolic { get; set; }

        [JsonProperty("heartRate")]
        public Int16 HeartRate { get; set; }

        [JsonProperty("mode")]
        public Int16 Mode { get; set; }

        [JsonProperty("errorCode")]
        public Int16 ErrorCode { get; set; }

        /// <summary>
        /// Writes one line per property in declaration order, each ended by AppendLine, so a
        /// reading yields seven lines plus a trailing newline; RecordingDateTime uses the current
        /// culture's default DateTime format.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.Append("SequenceNumber = ").Append(SequenceNumber).AppendLine();
            sb.Append("RecordingDateTime = ").Append(RecordingDateTime).AppendLine();
            sb.Append("Systolic = ").Append(Systolic).AppendLine();
            sb.Append("Diastolic = ").Append(Diastolic).AppendLine();
            sb.Append("HeartRate = ").Append(HeartRate).AppendLine();
            sb.Append("Mode = ").Append(Mode).AppendLine();
            sb.Append("ErrorCode = ").Append(ErrorCode).AppendLine();

            return sb.ToString();
        }
    }
}
