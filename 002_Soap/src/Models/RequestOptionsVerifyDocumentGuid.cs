using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body for checking a document's identity with the service.
/// </summary>
public class RequestOptionsVerifyDocumentGuid
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsVerifyDocumentGuid" /> class.
    /// </summary>
    public RequestOptionsVerifyDocumentGuid()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsVerifyDocumentGuid" /> class.
    /// </summary>
    /// <param name="userName">userName, required=false.</param>
    /// <param name="docInfo">docInfo.</param>
    /// <param name="isFromv335AndAbove">isFromv335AndAbove</param>
    public RequestOptionsVerifyDocumentGuid(string userName = default(string), DocumentInformation docInfo = default(DocumentInformation), bool? isFromv335AndAbove = default(bool?))
    {
        // The user name is documented as optional and is not checked.
        this.UserName = userName;
        this.DocInfo = docInfo;
        // The flag is nullable, so a caller that leaves it out sends JSON null, not false.
        this.IsFromv335AndAbove = isFromv335AndAbove;
    }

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

    /// <summary>
    /// Gets or Sets IsFromv335AndAbove
    /// </summary>
    [JsonProperty(PropertyName = "IsFromv335AndAbove")]
    public bool? IsFromv335AndAbove { get; set; }
}
