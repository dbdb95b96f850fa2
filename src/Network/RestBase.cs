/*
 * Maps a paged JSON response, meaning a "content" list plus paging metadata, onto typed DomainBase
 * items, with RestSort describing sort entries. RestMultipart separately bundles a timestamp, a
 * JSON string, binary data and a temporary file name.
 */
using System;
using System.Collections.Generic;
using LiveCapture.Domain;
using Newtonsoft.Json;

namespace LiveCapture.Network
{
    /// <summary>
    /// T must derive from DomainBase, and each element of "content" is deserialized as T.
    /// </summary>
    public class RestBase<T> where T : DomainBase
    {
        [JsonProperty("content")]
        public List<T> Items { get; set; }

        [JsonProperty("last")]
        public bool Last { get; set; }

        [JsonProperty("totalPages")]
        public int TotalPages { get; set; }

        [JsonProperty("totalElements")]
        public int TotalElements { get; set; }

        [JsonProperty("size")]
        public int Size { get; set; }

        [JsonProperty("number")]
        public int Number { get; set; }

        /// <summary>
        /// JsonIgnore takes precedence over JsonProperty, so "sort" is neither read nor written.
        /// </summary>
        [JsonProperty("sort")]
        [JsonIgnore]
        public List<RestSort> Sort { get; set; }

        [JsonProperty("numberOfElements")]
        public int NumberOfElements { get; set; }

        [JsonProperty("first")]
        public bool First { get; set; }
    }

    /// <summary>
    /// It has no JSON attributes, so serializing it would use the property names as they stand.
    /// </summary>
    public class RestMultipart
    {
        public DateTime DateTime { get; set; }
        public string Json { get; set; }
        public byte[] Data { get; set; }
        public string TempFileName { get; set; }
    }

    public class RestSort
    {
        [JsonProperty("direction")]
        public string Direction { get; set; }

        [JsonProperty("property")]
        public string Property { get; set; }

        [JsonProperty("ignoreCase")]
        public bool IgnoreCase { get; set; }

        [JsonProperty("nullHandling")]
        public string NullHandling { get; set; }

        [JsonProperty("ascending")]
        public bool Ascending { get; set; }
    }
}
