using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class WorkspaceInfo : NotifyPropertyBase
    {
        [JsonProperty(PropertyName = "ExternalDataAccessUser")]
        public ExternalDataAccessUserInfo ExternalDataAccessUser { get; set; }

        [JsonIgnore]
        public bool IsCompanyLogoImageDirty { get; set; }

        [JsonIgnore]
        public bool IsCompanySquareLogoImageDirty { get; set; }

        [JsonIgnore]
        public bool IsModelDirty { get; set; }

        [JsonProperty(PropertyName = "ShowUpdateNotificationToAdminsOnly")]
        public bool ShowUpdateNotificationToAdminsOnly { get; set; }

        [JsonProperty(PropertyName = "WorkspaceGuid")]
        public string WorkspaceGuid { get; set; }

        [JsonProperty(PropertyName = "WorkspaceSettings")]
        public WorkspaceSettings WorkspaceSettings { get; set; }
    }
}
