using System;

namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// Request options for
    /// LogDiagnosticsForErrorOnSyncButtonClick
    /// </summary>
    public class RequestOptionLogDiagnosticsForErrorOnSyncButtonClick
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionLogDiagnosticsForErrorOnSyncButtonClick class.
        /// </summary>
        public RequestOptionLogDiagnosticsForErrorOnSyncButtonClick() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionLogDiagnosticsForErrorOnSyncButtonClick class.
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
        /// <param name="localClockOffset">Offset of the local clock</param>
        /// <param name="revitVersion">Version no. of the Revit</param>
        /// <param name="guardianVersion">Version no. of the sync
        /// manager</param>
        /// <param name="projectName">Name of a project</param>
        /// <param name="userName">Name of the user</param>
        /// <param name="companyName">Name of the company</param>
        /// <param name="exceptionDetails">Details of the exception</param>
        public RequestOptionLogDiagnosticsForErrorOnSyncButtonClick(string companyLicenseGuid = default(string), string projectGuid = default(string), DateTime? localDate = default(DateTime?), DateTime? utcDate = default(DateTime?), SyncManagementSettings syncManagementSettings = default(SyncManagementSettings), string syncLogs = default(string), string projectSyncStateJson = default(string), string localClockOffset = default(string), string revitVersion = default(string), string guardianVersion = default(string), string projectName = default(string), string userName = default(string), string companyName = default(string), string exceptionDetails = default(string))
        {
            // The constructor takes the fourteen fields in the order of its parameters. localDate
            // and utcDate have no param docs, but they are assigned like every other field.
            CompanyLicenseGuid = companyLicenseGuid;
            ProjectGuid = projectGuid;
            // LocalDate and UtcDate are independent nullable values. Nothing here checks that they
            // describe the same instant or that LocalClockOffset agrees with them.
            LocalDate = localDate;
            UtcDate = utcDate;
            // SyncManagementSettings is stored by reference. It is serialized as a nested object
            // at send time, so it reflects any changes made before then.
            SyncManagementSettings = syncManagementSettings;
            // SyncLogs may be null when there are no logs or a write is in progress, so null is a
            // normal value here and not an error.
            SyncLogs = syncLogs;
            // Despite its name, ProjectSyncStateJson carries a Base64 string, and it is passed on
            // without being decoded.
            ProjectSyncStateJson = projectSyncStateJson;
            LocalClockOffset = localClockOffset;
            RevitVersion = revitVersion;
            GuardianVersion = guardianVersion;
            ProjectName = projectName;
            UserName = userName;
            CompanyName = companyName;
            ExceptionDetails = exceptionDetails;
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
        /// The local wall-clock time of the error. How the Kind is serialized follows
        /// Newtonsoft.Json's DateTimeZoneHandling setting.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "LocalDate")]
        public DateTime? LocalDate { get; set; }

        /// <summary>
        /// The UTC time of the error, kept next to LocalDate so the two can be compared on the
        /// service.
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
        /// Details of the exception
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ExceptionDetails")]
        public string ExceptionDetails { get; set; }

    }
}
