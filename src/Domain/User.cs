using LiveCapture.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static LiveCapture.Helpers.DomainHelper;

namespace LiveCapture.Domain
{
    /// <summary>
    /// LiveCapture.Domain.User
    /// </summary>
    [Serializable]
    public partial class User : DomainBase
    {
        #region JSON Serialized fields


        /// <summary>
        /// Field username
        /// </summary>
        [JsonProperty("username")]
        public string Username { get; set; }
        /// <summary>
        /// Field password
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }
        /// <summary>
        /// Field email
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }
        /// <summary>
        /// Field firstName
        /// </summary>
        [JsonProperty("firstName")]
        public string FirstName { get; set; }
        /// <summary>
        /// Field lastName
        /// </summary>
        [JsonProperty("lastName")]
        public string LastName { get; set; }
        /// <summary>
        /// Field userGroups
        /// </summary>
        [JsonProperty("userGroups")]
        public List<UserGroup> UserGroups { get; set; }
        /// <summary>
        /// Field birthDate
        /// </summary>
        [JsonProperty("birthDate")]
        [JsonConverter(typeof(DateConverter))]
        public DateTime? BirthDate { get; set; }
        /// <summary>
        /// Field phoneNumber
        /// </summary>
        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Field address
        /// </summary>
        [JsonProperty("address")]
        public string Address { get; set; }
        /// <summary>
        /// Field type
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }
        /// <summary>
        /// Field taxCode
        /// </summary>
        [JsonProperty("taxCode")]
        public string TaxCode { get; set; }
        /// <summary>
        /// Field notes
        /// </summary>
        [JsonProperty("notes")]
        public string Notes { get; set; }
        /// <summary>
        /// Field userInfo
        /// </summary>
        [JsonProperty("userInfo")]
        public UserInfo UserInfo { get; set; }
        /// <summary>
        /// Field userDetail
        /// </summary>
        [JsonProperty("userDetail")]
        public UserDetail UserDetail { get; set; }
        /// <summary>
        /// Field imageSignature
        /// </summary>
        [JsonProperty("imageSignature")]
        public string ImageSignature { get; set; }
        #endregion

        /// <summary>
        /// Get age from birthdate
        /// </summary>
        /// <returns></returns>
        public int GetAge()
        {
            // Throws if BirthDate is null, so check that it has a value before calling this.
            return DoctorHelper.CalculateAge(BirthDate.Value);
        }

        /// <summary>
        /// Check if user is doctor
        /// </summary>
        /// <returns></returns>
        [JsonIgnore]
        public bool IsDoctor
        {
            // Not case-sensitive, because Type is uppercased first. A null Type throws rather than
            // returning false.
            get { return Type.ToUpper().Equals("DOCTOR");  }
        }

        /// <summary>
        /// Check if user is operator
        /// </summary>
        /// <returns></returns>
        [JsonIgnore]
        public bool IsOperator
        {
            // Same comparison as IsDoctor; a null Type throws here too.
            get { return Type.ToUpper().Equals("OPERATOR"); }
        }
    }
}
