using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Request body for replacing the stored warnings of a project.
/// </summary>
public class RequestOptionsUpdateProjectWarnings
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUpdateProjectWarnings" /> class.
    /// </summary>
    public RequestOptionsUpdateProjectWarnings()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUpdateProjectWarnings" /> class.
    /// </summary>
    /// <param name="companyLicenseGuid">companyLicenseGuid</param>
    /// <param name="entityDBProjectGuid">entityDBProjectGuid</param>
    /// <param name="warnings">warnings</param>
    public RequestOptionsUpdateProjectWarnings(string companyLicenseGuid = default(string), string entityDBProjectGuid = default(string), IList<WarningInfoWithoutPriority> warnings = default(IList<WarningInfoWithoutPriority>))
    {
        this.CompanyLicenseGuid = companyLicenseGuid;
        // The JSON key is "EntityDB_ProjectGuid", with an underscore, while the C# name has none.
        // The attribute controls the wire name, so renaming the property is harmless but changing
        // the attribute breaks the contract.
        this.EntityDBProjectGuid = entityDBProjectGuid;
        // An empty list is sent as [] and a null list as null. The two may mean different things
        // to the service.
        this.Warnings = warnings;
    }

    /// <summary>
    /// Gets or Sets CompanyLicenseGuid
    /// </summary>
    [JsonProperty(PropertyName = "CompanyLicenseGuid")]
    public string CompanyLicenseGuid { get; set; }

    /// <summary>
    /// Gets or Sets EntityDBProjectGuid
    /// </summary>
    [JsonProperty(PropertyName = "EntityDB_ProjectGuid")]
    public string EntityDBProjectGuid { get; set; }

    /// <summary>
    /// Gets or Sets Warnings
    /// </summary>
    [JsonProperty(PropertyName = "Warnings")]
    public IList<WarningInfoWithoutPriority> Warnings { get; set; }
}
