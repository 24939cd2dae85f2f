using Newtonsoft.Json;
using System;
using System.Collections.Generic;
namespace Soap.Models;

/// <summary>
/// Query for the activity feed; each filter left null is sent as JSON null, and any server-side
/// defaults for it are not set here.
/// </summary>
public class GetActivityFeedReqParam
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="GetActivityFeedReqParam" /> class.
    /// </summary>
    public GetActivityFeedReqParam()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="GetActivityFeedReqParam" /> class.
    /// </summary>
    public GetActivityFeedReqParam(string companyGuid = default, IList<string> projectGuid = default, IList<string> userName = default, string searchText = default, DateTime? startDate = default, DateTime? endDate = default, int? pageSize = default, int? top = default, int? skip = default)
    {
        // Project and user filters are lists, so one request can cover several projects or users
        // at once.
        CompanyGuid = companyGuid;
        ProjectGuid = projectGuid;
        UserName = userName;
        SearchText = searchText;
        // Dates are nullable DateTime and are serialized with Newtonsoft's default date handling,
        // so callers control the Kind they pass.
        StartDate = startDate;
        EndDate = endDate;
        // PageSize, Top and Skip are carried independently; no relation between them is enforced
        // here. Example: Top 50 with Skip 100 asks for records 101 to 150 if the server reads them
        // in that way.
        PageSize = pageSize;
        Top = top;
        Skip = skip;
    }
    /// <summary>
    /// Gets or sets the company guid.
    /// </summary>
    [JsonProperty(PropertyName = "CompanyGuid")]
    public string CompanyGuid { get; set; }

    /// <summary>
    /// Gets or sets the project guid.
    /// </summary>
    [JsonProperty(PropertyName = "ProjectGuid")]
    public IList<string> ProjectGuid { get; set; }

    /// <summary>
    /// Gets or sets the name of the user.
    /// </summary>
    [JsonProperty(PropertyName = "UserName")]
    public IList<string> UserName { get; set; }

    /// <summary>
    /// Gets or sets the search text.
    /// </summary>
    [JsonProperty(PropertyName = "SearchText")]
    public string SearchText { get; set; }

    /// <summary>
    /// Gets or sets the start date.
    /// </summary>
    [JsonProperty(PropertyName = "StartDate")]
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date.
    /// </summary>
    [JsonProperty(PropertyName = "EndDate")]
    public DateTime? EndDate { get; set; }

    /// <summary>
    /// Gets or sets the size of the page.
    /// </summary>
    [JsonProperty(PropertyName = "PageSize")]
    public int? PageSize { get; set; }

    /// <summary>
    /// Gets or sets the top.
    /// </summary>
    [JsonProperty(PropertyName = "Top")]
    public int? Top { get; set; }

    /// <summary>
    /// Gets or sets the skip.
    /// </summary>
    [JsonProperty(PropertyName = "Skip")]
    public int? Skip { get; set; }

}
