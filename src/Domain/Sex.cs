/*
 * A person's sex, carried in JSON as the single letters M, F or O, which are also given as each
 * value's description.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace LiveCapture.Domain
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Sex
    {
        [EnumMember(Value = "M")]
        [Description("M")]
        Male,
        [EnumMember(Value = "F")]
        [Description("F")]
        Female,
        [EnumMember(Value = "O")]
        [Description("O")]
        Other
    }
}
