/*
 * Publish-subscribe event that carries a SyncIntent directly, with no wrapping argument class.
 */
using Soap.Models;
using Soap.Prism.Events;

namespace Soap.Events.SyncTrafficManager
{
    public class SyncIntentWaitingForSyncEvent : PubSubEvent<SyncIntent>
    {
    }
}
