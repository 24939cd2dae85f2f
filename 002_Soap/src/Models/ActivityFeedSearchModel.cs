/*
 * Carries one activity feed record as a flat set of nullable fields that Newtonsoft.Json maps to
 * and from JSON under the key named in each JsonProperty attribute. An object can be created empty
 * and filled one property at a time, which is the path Json.NET takes when deserializing. It can
 * also be built in one call through the constructor whose arguments are all optional. No field is
 * required and no value is checked, so any property may be null after either route.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class ActivityFeedSearchModel
    {
        /// <summary>
        /// A bare new call resolves here rather than to the all-optional overload, and Json.NET
        /// picks this public parameterless constructor when deserializing, so deserialized objects
        /// start with every property null.
        /// </summary>
        public ActivityFeedSearchModel()
        {

        }

        /// <summary>
        /// Copies each argument straight into its property with no checks. Because every parameter
        /// defaults to null, callers can name only the fields they know: new
        /// ActivityFeedSearchModel(id: "a", cHAdded: 3) leaves the other twenty-one properties
        /// null.
        /// </summary>
        public ActivityFeedSearchModel(
            string id = null,
            string companyLicenseGuid = null,
            string projectGuid = null,
            string projectSessionGuid = null,
            string referredId = null,
            string referredSubId = null,
            int? referredDocumentType = null,
            string ruleName = null,
            string caption = null,
            System.DateTime? date = null,
            string username = null,
            bool? uEHasBeforeScreenshot = null,
            bool? uEHasAfterScreenshot = null,
            bool? uEHasComments = null,
            string uEInterventionModeCaption = null,
            bool? uEWasCancelled = null,
            int? wRMaxWarningLevel = null,
            string cHTransactionCSV = null,
            int? cHAdded = null,
            int? cHModified = null,
            int? cHDeleted = null,
            string sSTimeTaken = null,
            bool? sSCompact = null
        )
        {
            Id = id;
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            ProjectSessionGuid = projectSessionGuid;
            ReferredId = referredId;
            ReferredSubId = referredSubId;
            ReferredDocumentType = referredDocumentType;
            RuleName = ruleName;
            Caption = caption;
            Date = date;
            Username = username;
            UEHasBeforeScreenshot = uEHasBeforeScreenshot;
            UEHasAfterScreenshot = uEHasAfterScreenshot;
            UEHasComments = uEHasComments;
            UEInterventionModeCaption = uEInterventionModeCaption;
            UEWasCancelled = uEWasCancelled;
            WRMaxWarningLevel = wRMaxWarningLevel;
            CHTransactionCSV = cHTransactionCSV;
            CHAdded = cHAdded;
            CHModified = cHModified;
            CHDeleted = cHDeleted;
            SSTimeTaken = sSTimeTaken;
            SSCompact = sSCompact;
        }

        /// <summary>
        /// The JSON key is lower-case "id" while the property is Id; renaming the property leaves
        /// the wire format alone, but editing this attribute changes it.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }
        [JsonProperty(PropertyName = "ProjectGuid")] 
        public string ProjectGuid { get; set; }
        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid { get; set; }
        [JsonProperty(PropertyName = "ReferredId")]
        public string ReferredId { get; set; }
        [JsonProperty(PropertyName = "ReferredSubId")]
        public string ReferredSubId { get; set; }
        [JsonProperty(PropertyName = "ReferredDocumentType")]
        public int? ReferredDocumentType { get; set; }
        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName { get; set; }
        [JsonProperty(PropertyName = "Caption")]
        public string Caption { get; set; }
        [JsonProperty(PropertyName = "Date")]
        public System.DateTime? Date { get; set; }
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        /// <summary>
        /// The UE_, WR_, CH_ and SS_ keys below keep an underscore after their prefix that the C#
        /// names drop; the attribute, not the property name, decides what appears in JSON.
        /// </summary>
        [JsonProperty(PropertyName = "UE_HasBeforeScreenshot")]
        public bool? UEHasBeforeScreenshot { get; set; }
        [JsonProperty(PropertyName = "UE_HasAfterScreenshot")]
        public bool? UEHasAfterScreenshot { get; set; }
        [JsonProperty(PropertyName = "UE_HasComments")]
        public bool? UEHasComments { get; set; }
        [JsonProperty(PropertyName = "UE_InterventionModeCaption")]
        public string UEInterventionModeCaption { get; set; }
        [JsonProperty(PropertyName = "UE_WasCancelled")]
        public bool? UEWasCancelled { get; set; }
        [JsonProperty(PropertyName = "WR_MaxWarningLevel")]
        public int? WRMaxWarningLevel { get; set; }
        [JsonProperty(PropertyName = "CH_TransactionCSV")]
        public string CHTransactionCSV { get; set; }
        [JsonProperty(PropertyName = "CH_Added")]
        public int? CHAdded { get; set; }
        [JsonProperty(PropertyName = "CH_Modified")]
        public int? CHModified { get; set; }
        [JsonProperty(PropertyName = "CH_Deleted")]
        public int? CHDeleted { get; set; }
        /// <summary>
        /// Typed as string rather than a number or TimeSpan, so whatever text the JSON carries is
        /// kept as is with no parsing.
        /// </summary>
        [JsonProperty(PropertyName = "SS_TimeTaken")]
        public string SSTimeTaken { get; set; }
        [JsonProperty(PropertyName = "SS_Compact")]
        public bool? SSCompact { get; set; }
    }
}
