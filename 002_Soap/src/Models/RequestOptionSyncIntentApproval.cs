using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body for submitting an approval of a sync intent for one project.
/// </summary>
public class RequestOptionSyncIntentApproval
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionSyncIntentApproval" /> class.
    /// </summary>
    public RequestOptionSyncIntentApproval()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionSyncIntentApproval" /> class.
    /// </summary>
    /// <param name="companyLicenseGuid">companyLicenseGuid</param>
    /// <param name="projectGuid">projectGuid</param>
    /// <param name="intentApproval">intentApproval</param>
    public RequestOptionSyncIntentApproval(string companyLicenseGuid = default(string), string projectGuid = default(string), SyncIntentApproval intentApproval = default(SyncIntentApproval))
    {
        // Both GUIDs are passed through unchecked, and null values are sent as JSON null.
        this.CompanyLicenseGuid = companyLicenseGuid;
        this.ProjectGuid = projectGuid;
        // The approval object is held by reference and is serialized when the request is sent.
        this.IntentApproval = intentApproval;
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
    /// Gets or Sets IntentApproval
    /// </summary>
    [JsonProperty(PropertyName = "IntentApproval")]
    public SyncIntentApproval IntentApproval { get; set; }
}
