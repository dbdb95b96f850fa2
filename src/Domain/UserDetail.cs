using Newtonsoft.Json;
using System;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.UserDetail
    /// </summary>
    [Serializable]
    public class UserDetail : DomainBase
    {

        #region JSON Serialized fields


        /// <summary>
        /// Field domicileAddress
        /// </summary>
        [JsonProperty("domicileAddress")]
        public string DomicileAddress { get; set; }
        /// <summary>
        /// Field birthState
        /// </summary>
        [JsonProperty("birthState")]
        public State BirthState { get; set; }
        /// <summary>
        /// Field birthCity
        /// </summary>
        [JsonProperty("birthCity")]
        public City BirthCity { get; set; }
        /// <summary>
        /// Field city
        /// </summary>
        [JsonProperty("city")]
        public City City { get; set; }
        /// <summary>
        /// Field domicileCity
        /// </summary>
        [JsonProperty("domicileCity")]
        public City DomicileCity { get; set; }

        #endregion

    }
}
