using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Request body for adding and removing tag values on one project or group. The same class is used
/// as the item type of the multi-project batch.
/// </summary>
public class RequestOptionsSaveTagValues
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSaveTagValues" /> class.
    /// </summary>
    public RequestOptionsSaveTagValues()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSaveTagValues" /> class.
    /// </summary>
    /// <param name="projectGroupGuid">projectGroupGuid</param>
    /// <param name="projectGuid">projectGuid</param>
    /// <param name="projectFeedType">projectFeedType</param>
    /// <param name="username">username</param>
    /// <param name="addedTagValues">addedTagValues</param>
    /// <param name="removedTagValues">removedTagValues</param>
    public RequestOptionsSaveTagValues(string projectGroupGuid = default(string), string projectGuid = default(string), int? projectFeedType = default(int?), string username = default(string), IList<Tag> addedTagValues = default(IList<Tag>), IList<Tag> removedTagValues = default(IList<Tag>))
    {
        // Both ProjectGroupGuid and ProjectGuid are accepted. Which of them the service uses is
        // not decided on this side.
        this.ProjectGroupGuid = projectGroupGuid;
        this.ProjectGuid = projectGuid;
        // The feed type is a raw nullable int, and no range check is done on it.
        this.ProjectFeedType = projectFeedType;
        // This key is spelled "Username", not "UserName" as on the other requests. The spelling
        // must match exactly.
        this.Username = username;
        // The added and removed lists are independent. A tag that appears in both is passed
        // through as it is.
        this.AddedTagValues = addedTagValues;
        this.RemovedTagValues = removedTagValues;
    }

    /// <summary>
    /// Gets or Sets ProjectGroupGuid
    /// </summary>
    [JsonProperty(PropertyName = "ProjectGroupGuid")]
    public string ProjectGroupGuid { get; set; }

    /// <summary>
    /// Gets or Sets ProjectGuid
    /// </summary>
    [JsonProperty(PropertyName = "ProjectGuid")]
    public string ProjectGuid { get; set; }

    /// <summary>
    /// Gets or Sets ProjectFeedType
    /// </summary>
    [JsonProperty(PropertyName = "ProjectFeedType")]
    public int? ProjectFeedType { get; set; }

    /// <summary>
    /// Gets or Sets Username
    /// </summary>
    [JsonProperty(PropertyName = "Username")]
    public string Username { get; set; }

    /// <summary>
    /// Gets or Sets AddedTagValues
    /// </summary>
    [JsonProperty(PropertyName = "AddedTagValues")]
    public IList<Tag> AddedTagValues { get; set; }

    /// <summary>
    /// Gets or Sets RemovedTagValues
    /// </summary>
    [JsonProperty(PropertyName = "RemovedTagValues")]
    public IList<Tag> RemovedTagValues { get; set; }
}
