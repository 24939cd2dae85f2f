using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class ProjectSession : NotifyPropertyBase
    {
        [JsonProperty(PropertyName = "ClosedTime")]
        public DateTime? ClosedTime { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "FileSize")]
        public long? FileSize { get; set; }

        [JsonProperty(PropertyName = "FileSizeCentral")]
        public long? FileSizeCentral { get; set; }

        [JsonProperty(PropertyName = "InactiveSlots")]
        public List<ProjectSessionInactiveSlot> InactiveSlots { get; set; }

        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid { get; set; }

        [JsonProperty(PropertyName = "SyncStats")]
        public List<ProjectSyncStat> SyncStats { get; set; }

        [JsonProperty(PropertyName = "OpenedTime")]
        public DateTime? OpenedTime { get; set; }
        [JsonProperty(PropertyName = "IsMarkedForDelete")]
        public bool IsMarkedForDelete { get; set; }

        [JsonIgnore]
        public DateTime? OpenedTimeLocal => OpenedTime?.ToLocalTime();

        [JsonIgnore]
        public DateTime? ClosedTimeLocal => ClosedTime?.ToLocalTime();
    }
}
