using Newtonsoft.Json;
using System;
using static LiveCapture.Helpers.DomainHelper;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.UserInfo
    /// </summary>
    [Serializable]
    public partial class UserInfo : DomainBase
    {
        #region JSON Serialized fields


        /// <summary>
        /// Field sex
        /// </summary>
        [JsonProperty("sex")]
        public Sex Sex { get; set; }
        /// <summary>
        /// Field height
        /// </summary>
        [JsonProperty("height")]
        public decimal? Height { get; set; }
        /// <summary>
        /// Field weight
        /// </summary>
        [JsonProperty("weight")]
        public decimal? Weight { get; set; }

        #endregion

    }
}
