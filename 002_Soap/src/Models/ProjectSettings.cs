using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class ProjectSettings : NotifyPropertyBase
    {
        [JsonIgnore]
        public WorkspaceSyncSettings SyncSettings => ProjectSettingsDetail?.SyncSettings;

        [JsonIgnore]
        public UserInteractionSettings UserInteractionSettings => ProjectSettingsDetail?.UserInteractionSettings;

        [JsonIgnore]
        public IList<ProjectTransaction> ProjectTransactions => ProjectSettingsDetail?.ProjectTransactions;

        [JsonProperty(PropertyName = "Administrators")]
        public IList<ProjectAdministrator> Administrators { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "EntityDBOwnerCompanyId")]
        public int? EntityDBOwnerCompanyId { get; set; }

        [JsonProperty(PropertyName = "ProjectAdminInfoListForAddedOrRemovedSendEmail")]
        public List<AdminEmailInfo> ProjectAdminInfoListForAddedOrRemovedSendEmail { get; set; }

        [JsonProperty(PropertyName = "ProjectCookieGuid")]
        public string ProjectCookieGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectSettingsDetail")]
        public ProjectSettingsDetail ProjectSettingsDetail { get; set; }
    }
}
