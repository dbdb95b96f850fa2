/*
 * A named city with its province; ToString gives "Name (ProvinceName)", so Rome in Lazio prints
 * "Rome (Lazio)". Province must be non-null.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace LiveCapture.Domain
{
    [Serializable]
    public partial class City : DomainBase
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("province")]
        public Province Province { get; set; }

        public override string ToString()
        {
            return new StringBuilder(Name).Append(" (").Append(Province.Name).Append(")").ToString();
        }
    }
}
