/*
 * Plain serializable record of a user's last command invocation. Its auto-properties raise no
 * change notifications, and its JSON names match the property names.
 */
using Newtonsoft.Json;
using System;

namespace Soap.Models
{
	[Serializable]
	public class UserCommandInvocation
	{
		[JsonProperty(PropertyName = "CompanyLicenseGuid")]
		public String CompanyLicenseGuid
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "Username")]
		public String Username
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "CmdPrpsCode")]
		public String CmdPrpsCode
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "LastInvocation")]
		public Nullable<DateTime> LastInvocation
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "SettingsType")]
		public Nullable<Int32> SettingsType
		{
			get;
			set;
		}

		[JsonProperty(PropertyName = "RuleGuid")]
		public String RuleGuid
		{
			get;
			set;
		}

		/// <summary>
		/// Stamps LastInvocation with the current UTC time, so its Kind is Utc, and leaves every
		/// other property null for the caller to fill.
		/// </summary>
		public static UserCommandInvocation Create()
		{
			var result = new UserCommandInvocation
			{
				LastInvocation = DateTime.UtcNow
			};
			return result;
		}    

        /// <summary>
        /// A no-argument call binds here rather than to the all-optional constructor below.
        /// </summary>
        public UserCommandInvocation()
        { 
        }

        /// <summary>
        /// Copies each argument as given with no checks; unlike Create, it does not default
        /// LastInvocation to the current time.
        /// </summary>
        public UserCommandInvocation(String companyLicenseGuid = null, String username = null, String cmdPrpsCode = null, Nullable<DateTime> lastInvocation = null, Nullable<Int32> settingsType = null, String ruleGuid = null)
        {
			this.CompanyLicenseGuid = companyLicenseGuid;
			this.Username = username;
			this.CmdPrpsCode = cmdPrpsCode;
			this.LastInvocation = lastInvocation;
			this.SettingsType = settingsType;
			this.RuleGuid = ruleGuid;
        }
    }
}
