/*
 * Wraps the User object that is deserialized from the JSON "principal" property.
 */
using Newtonsoft.Json;
using LiveCapture.Domain;

namespace LiveCapture.Network
{
    public class HateoasUser
    {
        [JsonProperty("principal")]
        public User Principal { get; set; }
    }
}
