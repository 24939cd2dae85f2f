/*
 * Carries a username, a company operation token, a license guid and three nullable flags as JSON,
 * each property written under the key in its attribute.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public partial class RequestOptionBasicCacheData
    {
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        [JsonProperty(PropertyName = "CompanyOperationToken")]
        public string CompanyOperationToken { get; set; }
        /// <summary>
        /// Unlike every other key in the class, this one starts with a lower-case letter, so the
        /// serialized name is includeSharedParameterTransitiveMappings while the C# property is
        /// IncludeSharedParameterTransitiveMappings; the attribute string must be kept exactly as
        /// written.
        /// </summary>
        [JsonProperty(PropertyName = "includeSharedParameterTransitiveMappings")]
        public bool? IncludeSharedParameterTransitiveMappings { get; set; }
        [JsonProperty(PropertyName = "LicenseGuid")]
        public string LicenseGuid { get; set; }
        [JsonProperty(PropertyName = "HasAdminPriviledges")]
        public bool? HasAdminPriviledges { get; set; }
        [JsonProperty(PropertyName = "IsVersion3O3OrLater")]
        public bool? IsVersion3O3OrLater { get; set; }


        public RequestOptionBasicCacheData() { }
        /// <summary>
        /// Each optional argument maps in order to the property of the same name; a call such as
        /// new RequestOptionBasicCacheData(licenseGuid: g) leaves the username, token and all three
        /// flags null.
        /// </summary>
        public RequestOptionBasicCacheData(string username = null,string companyOperationToken = null,bool? includeSharedParameterTransitiveMappings = null,string licenseGuid = null,
            bool? hasAdminPriviledges = null,bool? isVersion3O3OrLater = null)
        {
            Username = username;
            CompanyOperationToken = companyOperationToken;
            IncludeSharedParameterTransitiveMappings = includeSharedParameterTransitiveMappings;
            LicenseGuid = licenseGuid;
            HasAdminPriviledges = hasAdminPriviledges;
            IsVersion3O3OrLater = isVersion3O3OrLater;
        }
    }
}
