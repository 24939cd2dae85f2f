/*
 * Captures one error report: identifiers for the company license, project and session; names of
 * the company, user and project; version strings; the error text; an event date; a screenshot
 * link; and a nested UserErrorAdditionalInfo holding message, type and stack trace. It carries the
 * same id, _etag, _ts and _ttl members as SyncIntentPreApproval and UserBroadcastMessageDetail.
 * The constructor copies each optional argument into its property, while JSON deserialization uses
 * the parameterless constructor and the setters instead.
 */
using Newtonsoft.Json;
using System;


namespace Soap.Models
{
    
    public class UserError
    {
        /// <summary>
        /// Initializes a new instance of the UserError class.
        /// </summary>
        public UserError() { }

        /// <summary>
        /// Initializes a new instance of the UserError class.
        /// </summary>
        public UserError(string id = null, string _etag = null, long? _ts = null, int? _ttl = null, string companyLicenseGuid = null, string entityDBProjectGuid = null, int? entityDBProjectId = null, int? entityDBOwnerCompanyId = null, string companyName = null, string userName = null, string userEmailAddress = null, string projectName = null, string guardianVersion = null, string otherRevitAddins = null, string revitVersion = null, string userErrorInfo = null, System.DateTime? eventDate = null, string errorScreenshotLink = null, string projectSessionGuid = null, UserErrorAdditionalInfo errorAdditionalInfo = null)
        {
            Id = id;
            // The leading this. separates the property from the parameter of the same name;
            // without it the four underscore members would never be set.
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            CompanyLicenseGuid = companyLicenseGuid;
            EntityDBProjectGuid = entityDBProjectGuid;
            // EntityDBProjectId and EntityDBOwnerCompanyId are int?, while the project GUID is a
            // string, so numeric and GUID identifiers travel together and any of them may be null.
            EntityDBProjectId = entityDBProjectId;
            EntityDBOwnerCompanyId = entityDBOwnerCompanyId;
            CompanyName = companyName;
            UserName = userName;
            UserEmailAddress = userEmailAddress;
            ProjectName = projectName;
            GuardianVersion = guardianVersion;
            // OtherRevitAddins, RevitVersion and GuardianVersion are plain strings, so each is
            // kept exactly as sent, with no parsing or format check.
            OtherRevitAddins = otherRevitAddins;
            RevitVersion = revitVersion;
            UserErrorInfo = userErrorInfo;
            EventDate = eventDate;
            ErrorScreenshotLink = errorScreenshotLink;
            ProjectSessionGuid = projectSessionGuid;
            ErrorAdditionalInfo = errorAdditionalInfo;
        }
        
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "_etag")]
        public string _etag { get; set; }

        [JsonProperty(PropertyName = "_ts")]
        public long? _ts { get; set; }

        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        /// <summary>
        /// The JSON keys keep the EntityDB_ prefix with an underscore while the C# names drop it;
        /// the attribute is what links the two forms.
        /// </summary>
        [JsonProperty(PropertyName = "EntityDB_ProjectGuid")]
        public string EntityDBProjectGuid { get; set; }

        [JsonProperty(PropertyName = "EntityDB_ProjectId")]
        public int? EntityDBProjectId { get; set; }

        [JsonProperty(PropertyName = "EntityDB_OwnerCompanyId")]
        public int? EntityDBOwnerCompanyId { get; set; }

        [JsonProperty(PropertyName = "CompanyName")]
        public string CompanyName { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "UserEmailAddress")]
        public string UserEmailAddress { get; set; }

        [JsonProperty(PropertyName = "ProjectName")]
        public string ProjectName { get; set; }

        [JsonProperty(PropertyName = "GuardianVersion")]
        public string GuardianVersion { get; set; }

        [JsonProperty(PropertyName = "OtherRevitAddins")]
        public string OtherRevitAddins { get; set; }

        [JsonProperty(PropertyName = "RevitVersion")]
        public string RevitVersion { get; set; }

        [JsonProperty(PropertyName = "UserErrorInfo")]
        public string UserErrorInfo { get; set; }

        [JsonProperty(PropertyName = "EventDate")]
        public System.DateTime? EventDate { get; set; }

        [JsonProperty(PropertyName = "ErrorScreenshotLink")]
        public string ErrorScreenshotLink { get; set; }

        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid { get; set; }

        /// <summary>
        /// Serialized as a nested JSON object with ErrorMessage, ErrorType and ErrorStackTrace;
        /// under default settings a null reference is written as JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "ErrorAdditionalInfo")]
        public UserErrorAdditionalInfo ErrorAdditionalInfo { get; set; }

    }
}
