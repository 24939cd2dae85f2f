using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Request body for applying one project config to the projects listed by their cookies.
/// </summary>
public class RequestOptionUpdateProjectConfigForProjectCookies
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionUpdateProjectConfigForProjectCookies" /> class.
    /// </summary>
    public RequestOptionUpdateProjectConfigForProjectCookies()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionUpdateProjectConfigForProjectCookies" /> class.
    /// </summary>
    /// <param name="projectConfigGuid">projectConfigGuid</param>
    /// <param name="projectConfigName">projectConfigName</param>
    /// <param name="username">username</param>
    /// <param name="projectCookieList">projectCookieList</param>
    public RequestOptionUpdateProjectConfigForProjectCookies(string projectConfigGuid = default(string), string projectConfigName = default(string), string username = default(string), IList<string> projectCookieList = default(IList<string>))
    {
        // The GUID and the name are set separately, with no check that they match.
        this.ProjectConfigGuid = projectConfigGuid;
        this.ProjectConfigName = projectConfigName;
        // This key is spelled "Username", not "UserName".
        this.Username = username;
        // The list is stored by reference. A null list and an empty list serialize differently.
        this.ProjectCookieList = projectCookieList;
    }

    /// <summary>
    /// Gets or Sets ProjectConfigGuid
    /// </summary>
    [JsonProperty(PropertyName = "ProjectConfigGuid")]
    public string ProjectConfigGuid { get; set; }

    /// <summary>
    /// Gets or Sets ProjectConfigName
    /// </summary>
    [JsonProperty(PropertyName = "ProjectConfigName")]
    public string ProjectConfigName { get; set; }

    /// <summary>
    /// Gets or Sets Username
    /// </summary>
    [JsonProperty(PropertyName = "Username")]
    public string Username { get; set; }

    /// <summary>
    /// Gets or Sets ProjectCookieList
    /// </summary>
    [JsonProperty(PropertyName = "ProjectCookieList")]
    public IList<string> ProjectCookieList { get; set; }
}
