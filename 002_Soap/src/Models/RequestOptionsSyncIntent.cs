using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body that wraps a single sync intent under the key "SyncIntent".
/// </summary>
public class RequestOptionsSyncIntent
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSyncIntent" /> class.
    /// </summary>
    public RequestOptionsSyncIntent()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSyncIntent" /> class.
    /// </summary>
    /// <param name="syncIntent">syncIntent</param>
    public RequestOptionsSyncIntent(SyncIntent syncIntent = default(SyncIntent))
    {
        // The intent is held by reference and may be null.
        this.SyncIntent = syncIntent;
    }

    /// <summary>
    /// Gets or Sets SyncIntent
    /// </summary>
    [JsonProperty(PropertyName = "SyncIntent")]
    public SyncIntent SyncIntent { get; set; }
}
