using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body for recording who last saved a document and in which host version.
/// </summary>
public class RequestOptionsUpdateLastSavedInfo
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUpdateLastSavedInfo" /> class.
    /// </summary>
    public RequestOptionsUpdateLastSavedInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsUpdateLastSavedInfo" /> class.
    /// </summary>
    /// <param name="revitVersion">revitVersion, required=false.</param>
    /// <param name="userName">userName, required=false.</param>
    /// <param name="docInfo">docInfo.</param>
    public RequestOptionsUpdateLastSavedInfo(string revitVersion = default(string), string userName = default(string), DocumentInformation docInfo = default(DocumentInformation))
    {
        // RevitVersion is a free-form string and its format is not checked.
        this.RevitVersion = revitVersion;
        this.UserName = userName;
        // DocInfo is documented as required but defaults to null. A missing value is still sent.
        this.DocInfo = docInfo;
    }

    /// <summary>
    /// Gets or Sets RevitVersion
    /// </summary>
    [JsonProperty(PropertyName = "RevitVersion")]
    public string RevitVersion { get; set; }

    /// <summary>
    /// Gets or Sets UserName
    /// </summary>
    [JsonProperty(PropertyName = "UserName")]
    public string UserName { get; set; }

    /// <summary>
    /// Gets or Sets DocInfo
    /// </summary>
    [JsonProperty(PropertyName = "DocInfo")]
    public DocumentInformation DocInfo { get; set; }
}
