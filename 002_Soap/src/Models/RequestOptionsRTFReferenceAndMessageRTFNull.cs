using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body that carries a single string payload for a project under a company license.
/// </summary>
public class RequestOptionsRTFReferenceAndMessageRTFNull
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRTFReferenceAndMessageRTFNull" /> class.
    /// </summary>
    public RequestOptionsRTFReferenceAndMessageRTFNull()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRTFReferenceAndMessageRTFNull" /> class.
    /// </summary>
    /// <param name="companyLicenseGuid">companyLicenseGuid</param>
    /// <param name="projectGuid">projectGuid</param>
    /// <param name="data">data</param>
    public RequestOptionsRTFReferenceAndMessageRTFNull(string companyLicenseGuid = default(string), string projectGuid = default(string), string data = default(string))
    {
        // The three values are stored as given. Data is opaque text here and is not parsed or
        // checked.
        this.CompanyLicenseGuid = companyLicenseGuid;
        this.ProjectGuid = projectGuid;
        // A null Data value is sent as JSON null, the same as the other fields.
        this.Data = data;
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
    /// Gets or Sets Data
    /// </summary>
    [JsonProperty(PropertyName = "Data")]
    public string Data { get; set; }
}
