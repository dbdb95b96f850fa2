/*
 * Request body for a JWT, carrying the username and password.
 */
using Newtonsoft.Json;

namespace LiveCapture.Domain
{
    public class JwtRequest : DomainBase
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
