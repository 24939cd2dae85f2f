using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to hold data related to a cloud project autogroup.
    ///Calling service AutoGroupCloudProject
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsAutoGroupCloudProject
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsAutoGroupCloudProject()
        {}
        public RequestOptionsAutoGroupCloudProject(string companyLicenseGuid = default(string),
                                                   string userName = default(string),
                                                   ProjectInfo projectInfo = default(ProjectInfo)
                                                   )
        {
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.UserName = userName;
            // ProjectInfo is held by reference. Edits to it before the call reach the payload, and
            // a null value is stored without a check.
            this.ProjectInfo = projectInfo;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets CompanyLicenseGuid
        /// </summary>
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        /// <summary>
        /// Gets or Sets UserName
        /// </summary>
        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Gets or Sets ProjectInfo
        /// </summary>
        [JsonProperty(PropertyName = "ProjectInfo")]
        public ProjectInfo ProjectInfo { get; set; }
        #endregion
    }
}
