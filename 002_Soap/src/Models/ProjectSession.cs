using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.ProjectCentral.DataManipulation;

namespace Soap.Models
{
    [Serializable]
    public class ProjectSession : NotifyPropertyBase, ITimelineSourceData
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

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [JsonIgnore]
        public DateTime DateTimeUtc => OpenedTime.GetValueOrDefault(DateTime.UtcNow);

        [JsonIgnore]
        public DateTime DateTimeLocal => DateTimeUtc.ToLocalTime();

        /// <summary>
        /// How long the session has been open, in milliseconds: up to its close, or up to now
        /// while it is open.
        /// </summary>
        [JsonIgnore]
        public double Value => (ClosedTime.GetValueOrDefault(DateTime.UtcNow) - DateTimeUtc).TotalMilliseconds;

        [JsonIgnore]
        public string SeriesCaption => Username ?? "-";

        [JsonIgnore]
        public object Payload => this;

        [JsonProperty(PropertyName = "ProjectId")]
        public int? ProjectId { get; set; }

        [JsonProperty(PropertyName = "UserSessionGuid")]
        public string UserSessionGuid { get; set; }

        [JsonProperty(PropertyName = "TimeTakenToOpen")]
        public double? TimeTakenToOpen { get; set; }

        [JsonProperty(PropertyName = "WasUpgradedOnOpening")]
        public bool? WasUpgradedOnOpening { get; set; }

        [JsonProperty(PropertyName = "LastMRUTime")]
        public DateTime? LastMRUTime { get; set; }
    }
}
