/*
 * Groups a holter session's day and night windows, an optional morning start and the list of
 * readings for JSON transport; RecordingDateTime stays in memory only, because JsonIgnore leaves
 * it out of the payload.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LiveCapture.Domain
{
    [JsonObject("abpmHolterValue")]
    public class AbpmHolterValue : DomainBase
    {
        [JsonProperty("dayStartTime")]
        public TimeSpan DayStartTime { get; set; }

        [JsonProperty("dayEndTime")]
        public TimeSpan DayEndTime { get; set; }

        [JsonProperty("nightStartTime")]
        public TimeSpan NightStartTime { get; set; }

        [JsonProperty("nightEndTime")]
        public TimeSpan NightEndTime { get; set; }

        [JsonProperty("morningStartTime")]
        public TimeSpan? MorningStartTime { get; set; }

        [JsonIgnore]
        public DateTime RecordingDateTime { get; set; }

        [JsonProperty("abpmHolterMeasurements")]
        public List<AbpmHolterMeasurement> AbpmHolterMeasurements { get; set; }
    }
}
