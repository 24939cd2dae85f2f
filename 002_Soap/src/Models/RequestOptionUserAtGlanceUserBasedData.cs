using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Request body for per-user activity data on one project over a date range.
/// </summary>
public class RequestOptionUserAtGlanceUserBasedData
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionUserAtGlanceUserBasedData" /> class.
    /// </summary>
    public RequestOptionUserAtGlanceUserBasedData()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionUserAtGlanceUserBasedData" /> class.
    /// </summary>
    /// <param name="projectGuid">projectGuid</param>
    /// <param name="usernames">usernames</param>
    /// <param name="startDate">startDate</param>
    /// <param name="endDate">endDate</param>
    public RequestOptionUserAtGlanceUserBasedData(string projectGuid = default(string), IList<string> usernames = default(IList<string>), DateTime? startDate = default(DateTime?), DateTime? endDate = default(DateTime?))
    {
        // The project GUID is passed through unchecked.
        this.ProjectGuid = projectGuid;
        // The user list is stored by reference, and duplicate names are not removed.
        this.Usernames = usernames;
        // StartDate and EndDate are not checked against each other. A start later than the end, or
        // a null on either side, goes to the service unchanged. The DateTimeKind of each value is
        // also not enforced.
        this.StartDate = startDate;
        this.EndDate = endDate;
    }

    /// <summary>
    /// Gets or Sets ProjectGuid
    /// </summary>
    [JsonProperty(PropertyName = "ProjectGuid")]
    public string ProjectGuid { get; set; }

    /// <summary>
    /// Gets or Sets Usernames
    /// </summary>
    [JsonProperty(PropertyName = "Usernames")]
    public IList<string> Usernames { get; set; }

    /// <summary>
    /// Gets or Sets StartDate
    /// </summary>
    [JsonProperty(PropertyName = "StartDate")]
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// Gets or Sets EndDate
    /// </summary>
    [JsonProperty(PropertyName = "EndDate")]
    public DateTime? EndDate { get; set; }
}
