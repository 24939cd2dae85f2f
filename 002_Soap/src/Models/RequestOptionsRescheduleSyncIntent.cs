using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body for moving a sync intent to a new slot.
/// </summary>
public class RequestOptionsRescheduleSyncIntent
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRescheduleSyncIntent" /> class.
    /// </summary>
    public RequestOptionsRescheduleSyncIntent()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRescheduleSyncIntent" /> class.
    /// </summary>
    /// <param name="markIntentAsUnblocking">markIntentAsUnblocking</param>
    /// <param name="syncIntent">syncIntent</param>
    public RequestOptionsRescheduleSyncIntent(bool? markIntentAsUnblocking = default(bool?), SyncIntent syncIntent = default(SyncIntent))
    {
        // A null flag is sent as JSON null, not false. How the service reads null is up to the
        // service.
        this.MarkIntentAsUnblocking = markIntentAsUnblocking;
        // The intent is sent whole, by reference, as it stands at serialization time.
        this.SyncIntent = syncIntent;
    }

    /// <summary>
    /// Gets or Sets MarkIntentAsUnblocking
    /// </summary>
    [JsonProperty(PropertyName = "MarkIntentAsUnblocking")]
    public bool? MarkIntentAsUnblocking { get; set; }

    /// <summary>
    /// Gets or Sets SyncIntent
    /// </summary>
    [JsonProperty(PropertyName = "SyncIntent")]
    public SyncIntent SyncIntent { get; set; }
}
