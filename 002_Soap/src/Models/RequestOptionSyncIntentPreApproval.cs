using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body for a sync-intent pre-approval. Unlike the approval request, it carries no project
/// GUID.
/// </summary>
public class RequestOptionSyncIntentPreApproval
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionSyncIntentPreApproval" /> class.
    /// </summary>
    public RequestOptionSyncIntentPreApproval()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionSyncIntentPreApproval" /> class.
    /// </summary>
    /// <param name="companyLicenseGuid">companyLicenseGuid</param>
    /// <param name="syncIntentPreApproval">syncIntentPreApproval</param>
    public RequestOptionSyncIntentPreApproval(string companyLicenseGuid = default(string), SyncIntentPreApproval syncIntentPreApproval = default(SyncIntentPreApproval))
    {
        // The license GUID and the pre-approval object are stored without any check.
        this.CompanyLicenseGuid = companyLicenseGuid;
        this.SyncIntentPreApproval = syncIntentPreApproval;
    }

    /// <summary>
    /// Gets or Sets CompanyLicenseGuid
    /// </summary>
    [JsonProperty(PropertyName = "CompanyLicenseGuid")]
    public string CompanyLicenseGuid { get; set; }

    /// <summary>
    /// Gets or Sets SyncIntentPreApproval
    /// </summary>
    [JsonProperty(PropertyName = "SyncIntentPreApproval")]
    public SyncIntentPreApproval SyncIntentPreApproval { get; set; }
}
