using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body that wraps a single sync operation under the key "SyncOperation".
/// </summary>
public class RequestOptionsSyncOperation
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSyncOperation" /> class.
    /// </summary>
    public RequestOptionsSyncOperation()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSyncOperation" /> class.
    /// </summary>
    /// <param name="syncOperation">syncOperation</param>
    public RequestOptionsSyncOperation(SyncOperation syncOperation = default(SyncOperation))
    {
        // The operation is held by reference and may be null.
        this.SyncOperation = syncOperation;
    }

    /// <summary>
    /// Gets or Sets SyncOperation
    /// </summary>
    [JsonProperty(PropertyName = "SyncOperation")]
    public SyncOperation SyncOperation { get; set; }
}
