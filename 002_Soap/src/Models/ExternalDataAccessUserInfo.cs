/*
 * Carries one company's external SQL data-access record as a plain object with no logic: login and
 * password, server and database names, who created and changed it and when, an availability flag
 * and a password-reset token.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    ///     External data access user is only if granted permission to access SQL server database.
    /// </summary>
    [Serializable]
    public class ExternalDataAccessUserInfo
    {
        public ExternalDataAccessUserInfo() { }

        #region Public Constructors

        /// <summary>
        /// Every argument is optional and defaults to null, so callers can name just the fields
        /// they have; new ExternalDataAccessUserInfo() with no arguments picks the parameterless
        /// constructor instead.
        /// </summary>
        public ExternalDataAccessUserInfo(
			int? companyId = null,
			string sQLLogin = null,
			string sQLPassword = null,
			string createdByName = null,
			DateTime? createdDate = null,
			string modifiedByName = null,
			DateTime? modifiedDate = null,
			bool? isDataAvailable = null,
			string serverName = null,
			string databaseName = null,
			string resetDataAccessPasswordToken = null)
        {
            CompanyId = companyId;
			SQLLogin = sQLLogin;
			SQLPassword = sQLPassword;
			CreatedByName = createdByName;
			CreatedDate = createdDate;
			ModifiedByName = modifiedByName;
			ModifiedDate = modifiedDate;
			IsDataAvailable = isDataAvailable;
			ServerName = serverName;
			DatabaseName = databaseName;
			ResetDataAccessPasswordToken = resetDataAccessPasswordToken;
        }

        #endregion

        #region --==Properties==--

		
        /// <summary>
        /// Each JSON name is written out as a fixed string equal to the property name, so renaming
        /// a C# property will not change the key that is read or written.
        /// </summary>
        [JsonProperty(PropertyName = "CompanyId")]
        public int? CompanyId { get; set; }
		

        [JsonProperty(PropertyName = "SQLLogin")]
        public string SQLLogin { get; set; }
		

        [JsonProperty(PropertyName = "SQLPassword")]
        public string SQLPassword { get; set; }
		

        [JsonProperty(PropertyName = "CreatedByName")]
        public string CreatedByName { get; set; }
		

        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate { get; set; }
		

        [JsonProperty(PropertyName = "ModifiedByName")]
        public string ModifiedByName { get; set; }
		

        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate { get; set; }
		

        /// <summary>
        /// Nullable, so a record with no value stays null rather than reading as false.
        /// </summary>
        [JsonProperty(PropertyName = "IsDataAvailable")]
        public bool? IsDataAvailable { get; set; }
		

        [JsonProperty(PropertyName = "ServerName")]
        public string ServerName { get; set; }
		

        [JsonProperty(PropertyName = "DatabaseName")]
        public string DatabaseName { get; set; }
		

        [JsonProperty(PropertyName = "ResetDataAccessPasswordToken")]
        public string ResetDataAccessPasswordToken { get; set; }

        #endregion
    }
}
