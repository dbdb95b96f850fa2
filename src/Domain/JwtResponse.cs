/*
 * Response body that carries the issued JWT as token.
 */
using Newtonsoft.Json;

namespace LiveCapture.Domain
{
    public class JwtResponse : DomainBase
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
