using Newtonsoft.Json;
using System;
using static LiveCapture.Helpers.DomainHelper;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.State
    /// </summary>
    [Serializable]
    public partial class State : DomainBase
    {
        #region JSON Serialized fields


        /// <summary>
        /// Field name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Field code
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        #endregion

        /// <summary>
        /// To stirng
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the name alone, for display in lists and combo boxes; it is null if Name is
            // not set.
            return Name;
        }

    }
}
