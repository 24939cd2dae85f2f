using Newtonsoft.Json;
using System;

namespace Soap.Models;

/// <summary>
/// Request body for a session heartbeat. The session is identified by both a storage id and a GUID.
/// </summary>
public class RequestOptionsRecordHeartbeat
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRecordHeartbeat" /> class.
    /// </summary>
    public RequestOptionsRecordHeartbeat()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRecordHeartbeat" /> class.
    /// </summary>
    /// <param name="projectSessionCosmosId">projectSessionCosmosId</param>
    /// <param name="projectSessionGuid">projectSessionGuid</param>
    /// <param name="beatDateTimeUtc">beatDateTimeUtc</param>
    public RequestOptionsRecordHeartbeat(string projectSessionCosmosId = default(string), string projectSessionGuid = default(string), DateTime? beatDateTimeUtc = default(DateTime?))
    {
        // Both identifiers are optional in the constructor. Leaving both null produces a heartbeat
        // that names no session.
        this.ProjectSessionCosmosId = projectSessionCosmosId;
        this.ProjectSessionGuid = projectSessionGuid;
        // The name implies UTC, but DateTimeKind is not enforced. A Local or Unspecified value is
        // written by Json.NET according to its own date settings.
        this.BeatDateTimeUtc = beatDateTimeUtc;
    }

    /// <summary>
    /// Gets or Sets ProjectSessionCosmosId
    /// </summary>
    [JsonProperty(PropertyName = "ProjectSessionCosmosId")]
    public string ProjectSessionCosmosId { get; set; }

    /// <summary>
    /// Gets or Sets ProjectSessionGuid
    /// </summary>
    [JsonProperty(PropertyName = "ProjectSessionGuid")]
    public string ProjectSessionGuid { get; set; }

    /// <summary>
    /// Gets or Sets BeatDateTimeUtc
    /// </summary>
    [JsonProperty(PropertyName = "BeatDateTimeUtc")]
    public DateTime? BeatDateTimeUtc { get; set; }
}
