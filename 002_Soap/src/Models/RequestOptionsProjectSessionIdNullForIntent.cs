using Newtonsoft.Json;
using System;

namespace Soap.Models;

/// <summary>
/// Request body for recording a sync intent together with the session's settings, logs and client
/// details. Every argument defaults to null, so any field left out is sent as JSON null rather than
/// omitted, because no NullValueHandling is set on the properties.
/// </summary>
public class RequestOptionsProjectSessionIdNullForIntent
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsProjectSessionIdNullForIntent" /> class.
    /// </summary>
    public RequestOptionsProjectSessionIdNullForIntent()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsProjectSessionIdNullForIntent" /> class.
    /// </summary>
    /// <param name="companyLicenseGuid">companyLicenseGuid</param>
    /// <param name="projectGuid">projectGuid</param>
    /// <param name="localDate">localDate</param>
    /// <param name="utcDate">utcDate</param>
    /// <param name="syncManagementSettings">syncManagementSettings</param>
    /// <param name="syncLogs">syncLogs</param>
    /// <param name="projectSyncStateJson">projectSyncStateJson</param>
    /// <param name="lastHealthCheck">lastHealthCheck</param>
    /// <param name="localClockOffset">localClockOffset</param>
    /// <param name="revitVersion">revitVersion</param>
    /// <param name="guardianVersion">guardianVersion</param>
    /// <param name="projectName">projectName</param>
    /// <param name="userName">userName</param>
    /// <param name="companyName">companyName</param>
    /// <param name="syncIntent">syncIntent</param>
    public RequestOptionsProjectSessionIdNullForIntent(string companyLicenseGuid = default(string), string projectGuid = default(string), DateTime? localDate = default(DateTime?), DateTime? utcDate = default(DateTime?), SyncManagementSettings syncManagementSettings = default(SyncManagementSettings), string syncLogs = default(string), string projectSyncStateJson = default(string), HealthCheckTrail lastHealthCheck = default(HealthCheckTrail), string localClockOffset = default(string), string revitVersion = default(string), string guardianVersion = default(string), string projectName = default(string), string userName = default(string), string companyName = default(string), SyncIntent syncIntent = default(SyncIntent))
    {
        // The constructor only copies references. It does no validation, so a null or empty GUID
        // reaches the service unchanged.
        this.CompanyLicenseGuid = companyLicenseGuid;
        this.ProjectGuid = projectGuid;
        // LocalDate and UtcDate are set separately and are not cross-checked. Keeping them
        // consistent with LocalClockOffset is up to the caller.
        this.LocalDate = localDate;
        this.UtcDate = utcDate;
        this.SyncManagementSettings = syncManagementSettings;
        this.SyncLogs = syncLogs;
        // The sync state travels as a JSON string nested inside this JSON body, so it is escaped
        // once more when serialized. Changing its shape needs no change here.
        this.ProjectSyncStateJson = projectSyncStateJson;
        this.LastHealthCheck = lastHealthCheck;
        // The offset is a free-form string, and its format is not checked on this side.
        this.LocalClockOffset = localClockOffset;
        this.RevitVersion = revitVersion;
        this.GuardianVersion = guardianVersion;
        this.ProjectName = projectName;
        this.UserName = userName;
        this.CompanyName = companyName;
        // SyncIntent is held by reference, so later changes to that object before serialization
        // show up in the payload.
        this.SyncIntent = syncIntent;
    }

    /// <summary>
    /// Gets or Sets CompanyLicenseGuid
    /// </summary>
    [JsonProperty(PropertyName = "CompanyLicenseGuid")]
    public string CompanyLicenseGuid { get; set; }

    /// <summary>
    /// Gets or Sets ProjectGuid
    /// </summary>
    [JsonProperty(PropertyName = "ProjectGuid")]
    public string ProjectGuid { get; set; }

    /// <summary>
    /// Gets or Sets LocalDate
    /// </summary>
    [JsonProperty(PropertyName = "LocalDate")]
    public DateTime? LocalDate { get; set; }

    /// <summary>
    /// Gets or Sets UtcDate
    /// </summary>
    [JsonProperty(PropertyName = "UtcDate")]
    public DateTime? UtcDate { get; set; }

    /// <summary>
    /// Gets or Sets SyncManagementSettings
    /// </summary>
    [JsonProperty(PropertyName = "SyncManagementSettings")]
    public SyncManagementSettings SyncManagementSettings { get; set; }

    /// <summary>
    /// Gets or Sets SyncLogs
    /// </summary>
    [JsonProperty(PropertyName = "SyncLogs")]
    public string SyncLogs { get; set; }

    /// <summary>
    /// Gets or Sets ProjectSyncStateJson
    /// </summary>
    [JsonProperty(PropertyName = "ProjectSyncStateJson")]
    public string ProjectSyncStateJson { get; set; }

    /// <summary>
    /// Gets or Sets LastHealthCheck
    /// </summary>
    [JsonProperty(PropertyName = "LastHealthCheck")]
    public HealthCheckTrail LastHealthCheck { get; set; }

    /// <summary>
    /// Gets or Sets LocalClockOffset
    /// </summary>
    [JsonProperty(PropertyName = "LocalClockOffset")]
    public string LocalClockOffset { get; set; }

    /// <summary>
    /// Gets or Sets RevitVersion
    /// </summary>
    [JsonProperty(PropertyName = "RevitVersion")]
    public string RevitVersion { get; set; }

    /// <summary>
    /// Gets or Sets GuardianVersion
    /// </summary>
    [JsonProperty(PropertyName = "GuardianVersion")]
    public string GuardianVersion { get; set; }

    /// <summary>
    /// Gets or Sets ProjectName
    /// </summary>
    [JsonProperty(PropertyName = "ProjectName")]
    public string ProjectName { get; set; }

    /// <summary>
    /// Gets or Sets UserName
    /// </summary>
    [JsonProperty(PropertyName = "UserName")]
    public string UserName { get; set; }

    /// <summary>
    /// Gets or Sets CompanyName
    /// </summary>
    [JsonProperty(PropertyName = "CompanyName")]
    public string CompanyName { get; set; }

    /// <summary>
    /// Gets or Sets SyncIntent
    /// </summary>
    [JsonProperty(PropertyName = "SyncIntent")]
    public SyncIntent SyncIntent { get; set; }
}
