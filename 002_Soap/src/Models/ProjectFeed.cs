using Newtonsoft.Json;
using System;

namespace Soap.Models;

/// <summary>
/// Feed entry naming a project group and/or a project, with document metadata under
/// underscore-prefixed keys.
/// </summary>
public class ProjectFeed
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectFeed" />
    /// class.
    /// </summary>
    public ProjectFeed()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectFeed" />
    /// class.
    /// </summary>
    public ProjectFeed(string id = default, string _etag = default, long? _ts = default, int? _ttl = default, string companyLicenseGuid = default, int? feedType = default, string name = default, string deactivatedByName = default, DateTime? deactivatedDate = default, ProjectGroupSearchModel projectGroup = default, ProjectSearchModel project = default)
    {
        // Both ProjectGroup and Project can be set or left null together; nothing enforces that
        // exactly one is present.
        Id = id;
        // "this." is needed because the parameters share the underscore names with the properties.
        this._etag = _etag;
        this._ts = _ts;
        this._ttl = _ttl;
        CompanyLicenseGuid = companyLicenseGuid;
        // FeedType is a raw int?, and its values are not mapped to names here.
        FeedType = feedType;
        Name = name;
        DeactivatedByName = deactivatedByName;
        // The deactivation name and date are independent nullables, so one can be present without
        // the other.
        DeactivatedDate = deactivatedDate;
        ProjectGroup = projectGroup;
        this.Project = project;
    }
    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    [JsonProperty(PropertyName = "id")]
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets the etag.
    /// </summary>
    [JsonProperty(PropertyName = "_etag")]
    public string _etag { get; set; }

    /// <summary>
    /// Gets or sets the ts.
    /// </summary>
    [JsonProperty(PropertyName = "_ts")]
    public long? _ts { get; set; }

    /// <summary>
    /// Gets or sets the ttl.
    /// </summary>
    [JsonProperty(PropertyName = "_ttl")]
    public int? _ttl { get; set; }

    /// <summary>
    /// Gets or sets the company license guid.
    /// </summary>
    [JsonProperty(PropertyName = "CompanyLicenseGuid")]
    public string CompanyLicenseGuid { get; set; }

    /// <summary>
    /// Gets or sets the type of the feed.
    /// </summary>
    [JsonProperty(PropertyName = "FeedType")]
    public int? FeedType { get; set; }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    [JsonProperty(PropertyName = "Name")]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the name of the deactivated by.
    /// </summary>
    [JsonProperty(PropertyName = "DeactivatedByName")]
    public string DeactivatedByName { get; set; }

    /// <summary>
    /// Gets or sets the deactivated date.
    /// </summary>
    [JsonProperty(PropertyName = "DeactivatedDate")]
    public DateTime? DeactivatedDate { get; set; }

    /// <summary>
    /// Gets or sets the project group.
    /// </summary>
    [JsonProperty(PropertyName = "ProjectGroup")]
    public ProjectGroupSearchModel ProjectGroup { get; set; }

    /// <summary>
    /// Gets or sets the project.
    /// </summary>
    [JsonProperty(PropertyName = "Project")]
    public ProjectSearchModel Project { get; set; }

}
