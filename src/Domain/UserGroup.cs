using Newtonsoft.Json;
using System;
using static LiveCapture.Helpers.DomainHelper;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.UserGroup
    /// </summary>
    [Serializable]
    public partial class UserGroup : DomainBase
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
