using Newtonsoft.Json;
using System;

namespace Soap.Models;

/// <summary>
/// Request body for editing an authored message: text in two forms, display extents, expiry and the
/// view it is tied to.
/// </summary>
public class RequestOptionUpdateMessage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionUpdateMessage" /> class.
    /// </summary>
    public RequestOptionUpdateMessage()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionUpdateMessage" /> class.
    /// </summary>
    /// <param name="authoredMessageGuid">authoredMessageGuid</param>
    /// <param name="subject">subject</param>
    /// <param name="plainText">plainText</param>
    /// <param name="rTFMessage">rTFMessage</param>
    /// <param name="extentHeight">extentHeight</param>
    /// <param name="extentWidth">extentWidth</param>
    /// <param name="minWidth">minWidth</param>
    /// <param name="expiryUTC">expiryUTC</param>
    /// <param name="activeViewInfo">activeViewInfo</param>
    /// <param name="lastModifiedBy">lastModifiedBy</param>
    public RequestOptionUpdateMessage(string authoredMessageGuid = default(string), string subject = default(string), string plainText = default(string), string rTFMessage = default(string), double? extentHeight = default(double?), double? extentWidth = default(double?), double? minWidth = default(double?), DateTime? expiryUTC = default(DateTime?), ViewInfo activeViewInfo = default(ViewInfo), string lastModifiedBy = default(string))
    {
        // This constructor does no validation. Every field, including the GUID, may be null.
        this.AuthoredMessageGuid = authoredMessageGuid;
        this.Subject = subject;
        // PlainText and RTFMessage are stored separately. Nothing here keeps the two forms of the
        // text in step.
        this.PlainText = plainText;
        this.RTFMessage = rTFMessage;
        // The extent values are nullable doubles with no range check, so zero, negative values or
        // NaN pass through. Json.NET's default settings refuse to write NaN and Infinity, so those
        // values fail at serialization.
        this.ExtentHeight = extentHeight;
        this.ExtentWidth = extentWidth;
        this.MinWidth = minWidth;
        // The name says UTC but DateTimeKind is not enforced. A null value is sent as JSON null.
        this.ExpiryUTC = expiryUTC;
        // The view info is held by reference and may be null.
        this.ActiveViewInfo = activeViewInfo;
        this.LastModifiedBy = lastModifiedBy;
    }

    /// <summary>
    /// Gets or Sets AuthoredMessageGuid
    /// </summary>
    [JsonProperty(PropertyName = "AuthoredMessageGuid")]
    public string AuthoredMessageGuid { get; set; }

    /// <summary>
    /// Gets or Sets Subject
    /// </summary>
    [JsonProperty(PropertyName = "Subject")]
    public string Subject { get; set; }

    /// <summary>
    /// Gets or Sets PlainText
    /// </summary>
    [JsonProperty(PropertyName = "PlainText")]
    public string PlainText { get; set; }

    /// <summary>
    /// Gets or Sets RTFMessage
    /// </summary>
    [JsonProperty(PropertyName = "RTFMessage")]
    public string RTFMessage { get; set; }

    /// <summary>
    /// Gets or Sets ExtentHeight
    /// </summary>
    [JsonProperty(PropertyName = "ExtentHeight")]
    public double? ExtentHeight { get; set; }

    /// <summary>
    /// Gets or Sets ExtentWidth
    /// </summary>
    [JsonProperty(PropertyName = "ExtentWidth")]
    public double? ExtentWidth { get; set; }

    /// <summary>
    /// Gets or Sets MinWidth
    /// </summary>
    [JsonProperty(PropertyName = "MinWidth")]
    public double? MinWidth { get; set; }

    /// <summary>
    /// Gets or Sets ExpiryUTC
    /// </summary>
    [JsonProperty(PropertyName = "ExpiryUTC")]
    public DateTime? ExpiryUTC { get; set; }

    /// <summary>
    /// Gets or Sets ActiveViewInfo
    /// </summary>
    [JsonProperty(PropertyName = "ActiveViewInfo")]
    public ViewInfo ActiveViewInfo { get; set; }

    /// <summary>
    /// Gets or Sets LastModifiedBy
    /// </summary>
    [JsonProperty(PropertyName = "LastModifiedBy")]
    public string LastModifiedBy { get; set; }
}
