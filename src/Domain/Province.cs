using Newtonsoft.Json;
using System;
using static LiveCapture.Helpers.DomainHelper;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.Province
    /// </summary>
    [Serializable]
    public class Province : DomainBase
    {
        #region JSON Serialized fields


        /// <summary>
        /// Field name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        #endregion
    }
}
