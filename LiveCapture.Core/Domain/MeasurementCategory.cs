/*
 * A measurement category read from the server's JSON fields code and name.
 */
using Newtonsoft.Json;

namespace LiveCapture.Domain
{
    public class MeasurementCategory : DomainBase
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
