/*
 * Update state reported for the app, carried in JSON as the strings NONE, AVAILABLE or MANDATORY.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace LiveCapture.Domain
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AppUpdateStatus
    {
        [EnumMember(Value = "NONE")]
        None,
        [EnumMember(Value = "AVAILABLE")]
        Available,
        [EnumMember(Value = "MANDATORY")]
        Mandatory
    }
}
