/*
 * Root of the JSON domain types: it gives each one an id, a ToJson shortcut through JsonHelper,
 * and id-based equality.
 */
using LiveCapture.Helpers;
using Newtonsoft.Json;
using System;

namespace LiveCapture.Domain
{
    [Serializable]
    public class DomainBase
    {
        public string ToJson()
        {
            return JsonHelper.ToJson(this);
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Two objects are equal when both have identical non-empty Ids, even across different
        /// subclasses; if either Id is null or empty, equality falls back to reference identity.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DomainBase other && !string.IsNullOrEmpty(other.Id) && !string.IsNullOrEmpty(Id))
            {
                return other.Id.Equals(Id);
            }

            return this == obj;
        }

        public override int GetHashCode()
        {
            // Hashed by Id when there is one, as Equals compares; otherwise by reference.
            return string.IsNullOrEmpty(Id) ? base.GetHashCode() : Id.GetHashCode();
        }
    }
}
