/*
 * JSON shape of an application update check: a status value and a URL.
 */
using Newtonsoft.Json;

namespace LiveCapture.Domain
{
    public class AppUpdate : DomainBase
    {
        [JsonProperty("status")]
        public AppUpdateStatus Status { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
