using System;

namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request options for
    /// LogDiagnosticsForErrorWhileSyncing
    /// </summary>
    public class RequestOptionLogDiagnosticsForErrorWhileSyncing
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionLogDiagnosticsForErrorWhileSyncing class.
        /// </summary>
        public RequestOptionLogDiagnosticsForErrorWhileSyncing() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionLogDiagnosticsForErrorWhileSyncing class.
        /// </summary>
        /// <param name="companyLicenseGuid">Company license Guid for
        /// <paramref name="userName"/></param>
        /// <param name="projectGuid">Guid of a project</param>
        /// <param name="syncManagementSettings">Current state of the sync
        /// management software</param>
        /// <param name="syncLogs">Collected logs till exception. Returns
        /// null if there is no log (file is empty) or if a write operation
        /// in progress.</param>
        /// <param name="projectSyncStateJson">Project sync state of the
        /// exception in Base64 encryption</param>
        /// <param name="lastHealthCheck">Status of last health check</param>
        /// <param name="localClockOffset">Offset of the local clock</param>
        /// <param name="revitVersion">Version no. of the Revit</param>
        /// <param name="guardianVersion">Version no. of the sync
        /// manager</param>
        /// <param name="projectName">Name of a project</param>
        /// <param name="userName">Name of the user</param>
        /// <param name="companyName">Name of the company</param>
        /// <param name="synchronizeWithCentralOptions">Options for
        /// synchronization with central model</param>
        /// <param name="exceptionDetails">Details of the exception</param>
        /// <param name="currentOpenDocument">Name of the current open Revit
        /// Central model</param>
        /// <param name="allOpenDocuments">Names of all the open Revit
        /// documents</param>
        public RequestOptionLogDiagnosticsForErrorWhileSyncing(string companyLicenseGuid = default(string), string projectGuid = default(string), DateTime? localDate = default(DateTime?), DateTime? utcDate = default(DateTime?), SyncManagementSettings syncManagementSettings = default(SyncManagementSettings), string syncLogs = default(string), string projectSyncStateJson = default(string), HealthCheckTrail lastHealthCheck = default(HealthCheckTrail), string localClockOffset = default(string), string revitVersion = default(string), string guardianVersion = default(string), string projectName = default(string), string userName = default(string), string companyName = default(string), string synchronizeWithCentralOptions = default(string), string exceptionDetails = default(string), string currentOpenDocument = default(string), string allOpenDocuments = default(string))
        {
            // This mirrors the sync-button options and adds LastHealthCheck,
            // SynchronizeWithCentralOptions, CurrentOpenDocument and AllOpenDocuments. The
            // parameter order differs from the sync-button class, so positional calls do not carry
            // over between the two.
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            // LocalDate and UtcDate are assigned independently, and nothing checks that they
            // agree.
            LocalDate = localDate;
            UtcDate = utcDate;
            SyncManagementSettings = syncManagementSettings;
            // A null SyncLogs means there are no logs or a write is in progress. It is a valid,
            // expected value.
            SyncLogs = syncLogs;
            // Base64 text, stored and sent unchanged.
            ProjectSyncStateJson = projectSyncStateJson;
            // LastHealthCheck is stored by reference and serialized as a nested object. Null sends
            // JSON null.
            LastHealthCheck = lastHealthCheck;
            LocalClockOffset = localClockOffset;
            RevitVersion = revitVersion;
            GuardianVersion = guardianVersion;
            ProjectName = projectName;
            UserName = userName;
            CompanyName = companyName;
            // SynchronizeWithCentralOptions is a single string, not a structured object, so its
            // format is whatever the caller builds.
            SynchronizeWithCentralOptions = synchronizeWithCentralOptions;
            ExceptionDetails = exceptionDetails;
            CurrentOpenDocument = currentOpenDocument;
            // AllOpenDocuments is one string rather than a list. The separator between document
            // names is set by the caller, not by this class.
            AllOpenDocuments = allOpenDocuments;
        }

        /// <summary>
        /// Company license Guid for <paramref name="userName"/>
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        /// <summary>
        /// Guid of a project
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        /// <summary>
        /// The local time of the error. It is not tied to UtcDate or LocalClockOffset by anything
        /// in this class.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "LocalDate")]
        public DateTime? LocalDate { get; set; }

        /// <summary>
        /// The UTC time of the error. It is kept alongside LocalDate so the service can compare the
        /// two clocks.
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
        /// Options for synchronization with central model
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "SynchronizeWithCentralOptions")]
        public string SynchronizeWithCentralOptions { get; set; }

        /// <summary>
        /// Details of the exception
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ExceptionDetails")]
        public string ExceptionDetails { get; set; }

        /// <summary>
        /// Name of the current open Revit Central model
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "CurrentOpenDocument")]
        public string CurrentOpenDocument { get; set; }

        /// <summary>
        /// Names of all the open Revit documents
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "AllOpenDocuments")]
        public string AllOpenDocuments { get; set; }

    }
}
