using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Utils;
using System.Text;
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

        /// <summary>How long the project took to open; null when that was not measured.</summary>
        [JsonIgnore]
        public TimeSpan? Duration => TimeTakenToOpen.HasValue ? TimeSpan.FromMilliseconds(TimeTakenToOpen.Value) : (TimeSpan?)null;

        [JsonProperty(PropertyName = "WasUpgradedOnOpening")]
        public bool? WasUpgradedOnOpening { get; set; }

        [JsonProperty(PropertyName = "LastMRUTime")]
        public DateTime? LastMRUTime { get; set; }

        /// <summary>Milliseconds between two heartbeats of an open session.</summary>
        public const double HEARTBEAT_INTERVAL = 60000d;

        /// <summary>The last heartbeat of the session (UTC).</summary>
        [JsonProperty(PropertyName = "LastHeartBeat")]
        public DateTime? LastHeartBeat { get; set; }

        /// <summary>Until when the session is known to be alive: its close, else its last heartbeat, else its opening.</summary>
        [JsonIgnore]
        public DateTime? TimeTillAliveLocal => (ClosedTime ?? LastHeartBeat ?? OpenedTime)?.ToLocalTime();

        /// <summary>Takes the later heartbeat and the closed time of another copy of this session.</summary>
        public void AcquireSyncHeartbeatAndClosedTime(ProjectSession projectSession)
        {
            if (projectSession == null)
                return;
            if (projectSession.LastHeartBeat > LastHeartBeat || LastHeartBeat == null)
                LastHeartBeat = projectSession.LastHeartBeat;
            ClosedTime = projectSession.ClosedTime ?? ClosedTime;
            RefreshProperty(nameof(TimeTillAliveLocal));
        }

        /// <summary>Marks this session as gone from the back end's list of active sessions.</summary>
        public void MarkForDelete()
        {
            IsMarkedForDelete = true;
            RefreshProperty(nameof(IsMarkedForDelete));
        }

        /// <summary>
        /// Records a heartbeat now and sends it, so the back end keeps the session alive while the
        /// client reconnects.
        /// </summary>
        public void SendHeartbeatBeforeReconnect()
        {
            LastHeartBeat = DateTime.UtcNow;
            RefreshProperty(nameof(TimeTillAliveLocal));
            _ = Mapping.MelreNixAppHelper.Instance.RecordHeartbeatAsync(new RequestOptionsRecordHeartbeat(null, ProjectSessionGuid, LastHeartBeat));
        }

        /// <summary>One log line: guid, user, opened, alive till and closed times.</summary>
        public string Emit()
        {
            var sb = new StringBuilder();
            sb.Append($"{ProjectSessionGuid}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth(Username, 15)}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth($"Opened l: {OpenedTimeLocal}", 30)}");
            sb.Append("\t");
            sb.Append($"{StringUtils.FixedWidth($"Alive l: {TimeTillAliveLocal}", 30)}");
            sb.Append("\t");
            sb.Append($"Closed l: {ClosedTimeLocal}");
            return sb.ToString();
        }
    }
}
