using System;

namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request options for SyncStatusOfCategory
    /// </summary>
    public class RequestOptionForSyncStatusOfCategory
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionForSyncStatusOfCategory class.
        /// </summary>
        public RequestOptionForSyncStatusOfCategory() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionForSyncStatusOfCategory class.
        /// </summary>
        /// <param name="labelCategoryGuid">Guid of the category</param>
        /// <param name="companyGuid">Guid of the company</param>
        /// <param name="syncStatus">Sync status of the label</param>
        /// <param name="username">Username of the current owner</param>
        public RequestOptionForSyncStatusOfCategory(string labelCategoryGuid = default(string), string companyGuid = default(string), bool? syncStatus = default(bool?), string username = default(string))
        {
            // All four values are optional and are assigned as given, with no check that the guids
            // are well formed or that the username is present.
            LabelCategoryGuid = labelCategoryGuid;
            CompanyGuid = companyGuid;
            // SyncStatus is a nullable bool, so leaving it out sends null rather than false.
            SyncStatus = syncStatus;
            Username = username;
        }

        /// <summary>
        /// Guid of the category
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "LabelCategoryGuid")]
        public string LabelCategoryGuid { get; set; }

        /// <summary>
        /// Guid of the company
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "CompanyGuid")]
        public string CompanyGuid { get; set; }

        /// <summary>
        /// Sync status of the label
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "SyncStatus")]
        public bool? SyncStatus { get; set; }

        /// <summary>
        /// Username of the current owner
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

    }
}
