using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body for using a one-time password against a workspace.
/// </summary>
public class RequestOptionsUseOTP
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUseOTP" /> class.
    /// </summary>
    public RequestOptionsUseOTP()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUseOTP" /> class.
    /// </summary>
    /// <param name="operationToken">operationToken, required=false.</param>
    /// <param name="workspaceGuid">workspaceGuid, required=false.</param>
    /// <param name="password">password, required=false.</param>
    /// <param name="username">username, required=false.</param>
    public RequestOptionsUseOTP(string operationToken = default(string), string workspaceGuid = default(string), string password = default(string), string username = default(string))
    {
        // All four values are stored as given. The password is kept in plain text and serialized
        // along with the rest.
        this.OperationToken = operationToken;
        this.WorkspaceGuid = workspaceGuid;
        this.Password = password;
        // This key is spelled "Username", not "UserName".
        this.Username = username;
    }

    /// <summary>
    /// Gets or Sets OperationToken
    /// </summary>
    [JsonProperty(PropertyName = "OperationToken")]
    public string OperationToken { get; set; }

    /// <summary>
    /// Gets or Sets WorkspaceGuid
    /// </summary>
    [JsonProperty(PropertyName = "WorkspaceGuid")]
    public string WorkspaceGuid { get; set; }

    /// <summary>
    /// Gets or Sets Password
    /// </summary>
    [JsonProperty(PropertyName = "Password")]
    public string Password { get; set; }

    /// <summary>
    /// Gets or Sets Username
    /// </summary>
    [JsonProperty(PropertyName = "Username")]
    public string Username { get; set; }
}
