using System;

namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request options for LogDiagnosticsForSyncingWithRevit
    /// </summary>
    public class RequestOptionLogDiagnosticsForSyncingWithRevit
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionLogDiagnosticsForSyncingWithRevit class.
        /// </summary>
        public RequestOptionLogDiagnosticsForSyncingWithRevit() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionLogDiagnosticsForSyncingWithRevit class.
        /// </summary>
        /// <param name="companyLicenseGuid">Guid of a company license</param>
        /// <param name="projectGuid">Guid of a project</param>
        /// <param name="userComment">User comment</param>
        /// <param name="syncManagementSettings">Current state of the sync
        /// management software</param>
        /// <param name="syncLogs">Collected logs till exception. Returns
        /// null if there is no log (file is empty) or if a write operation
        /// in progress.</param>
        /// <param name="projectSyncStateJson">Project sync state of the
        /// exception in Base64 encryption</param>
        /// <param name="lastHealthCheck">Status of last health check</param>
        /// <param name="handoverToRevitReason">Reason for handover to
        /// Revit</param>
        /// <param name="localClockOffset">Offset of the local clock</param>
        /// <param name="revitVersion">Version no. of the Revit</param>
        /// <param name="guardianVersion">Version no. of the sync
        /// manager</param>
        /// <param name="projectName">Name of a project</param>
        /// <param name="userName">Name of the user</param>
        /// <param name="companyName">Name of the company</param>
        /// <param name="dialogTextWhenFailed">Contains dropped user info
        /// and dropped user count</param>
        public RequestOptionLogDiagnosticsForSyncingWithRevit(string companyLicenseGuid = default(string), string projectGuid = default(string), string userComment = default(string), DateTime? localDate = default(DateTime?), DateTime? utcDate = default(DateTime?), SyncManagementSettings syncManagementSettings = default(SyncManagementSettings), string syncLogs = default(string), string projectSyncStateJson = default(string), HealthCheckTrail lastHealthCheck = default(HealthCheckTrail), string handoverToRevitReason = default(string), string localClockOffset = default(string), string revitVersion = default(string), string guardianVersion = default(string), string projectName = default(string), string userName = default(string), string companyName = default(string), string dialogTextWhenFailed = default(string))
        {
            // Same fields as the error-while-syncing options, plus UserComment,
            // HandoverToRevitReason and DialogTextWhenFailed. This class has no
            // SynchronizeWithCentralOptions or open-document fields.
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            // UserComment comes third here, before the dates, so positional arguments do not line
            // up with the other diagnostics classes.
            UserComment = userComment;
            LocalDate = localDate;
            UtcDate = utcDate;
            SyncManagementSettings = syncManagementSettings;
            // SyncLogs may legitimately be null when the log file is empty or is being written.
            SyncLogs = syncLogs;
            // A Base64 string that is passed through without being decoded.
            ProjectSyncStateJson = projectSyncStateJson;
            // Stored by reference and serialized as a nested object when the request is sent.
            LastHealthCheck = lastHealthCheck;
            HandoverToRevitReason = handoverToRevitReason;
            LocalClockOffset = localClockOffset;
            RevitVersion = revitVersion;
            GuardianVersion = guardianVersion;
            ProjectName = projectName;
            UserName = userName;
            CompanyName = companyName;
            // DialogTextWhenFailed is a single free-form string that holds both the dropped user
            // info and the count. No structure is enforced here.
            DialogTextWhenFailed = dialogTextWhenFailed;
        }

        /// <summary>
        /// Guid of a company license
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        /// <summary>
        /// Guid of a project
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// User comment
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "UserComment")]
        public string UserComment { get; set; }

        /// <summary>
        /// The local time. It is not checked against UtcDate.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "LocalDate")]
        public DateTime? LocalDate { get; set; }

        /// <summary>
        /// The UTC time, paired with LocalDate for clock comparison.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "UtcDate")]
        public DateTime? UtcDate { get; set; }

        /// <summary>
        /// Current state of the sync management software
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "SyncManagementSettings")]
        public SyncManagementSettings SyncManagementSettings { get; set; }

        /// <summary>
        /// Collected logs till exception. Returns null if there is no log
        /// (file is empty) or if a write operation in progress.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "SyncLogs")]
        public string SyncLogs { get; set; }

        /// <summary>
        /// Project sync state of the exception in Base64 encryption
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectSyncStateJson")]
        public string ProjectSyncStateJson { get; set; }

        /// <summary>
        /// Status of last health check
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "LastHealthCheck")]
        public HealthCheckTrail LastHealthCheck { get; set; }

        /// <summary>
        /// Reason for handover to Revit
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "HandoverToRevitReason")]
        public string HandoverToRevitReason { get; set; }

        /// <summary>
        /// Offset of the local clock
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "LocalClockOffset")]
        public string LocalClockOffset { get; set; }

        /// <summary>
        /// Version no. of the Revit
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "RevitVersion")]
        public string RevitVersion { get; set; }

        /// <summary>
        /// Version no. of the sync manager
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "GuardianVersion")]
        public string GuardianVersion { get; set; }

        /// <summary>
        /// Name of a project
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectName")]
        public string ProjectName { get; set; }

        /// <summary>
        /// Name of the user
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Name of the company
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "CompanyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// Contains dropped user info and dropped user count
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "DialogTextWhenFailed")]
        public string DialogTextWhenFailed { get; set; }

    }
}
