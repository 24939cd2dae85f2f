/*
 * Publish-subscribe event that passes a SyncIntent directly as its payload.
 */
using Soap.Models;
using Soap.Prism.Events;

namespace Soap.Events.SyncTrafficManager
{
    public class SyncIntentChangedEvent : PubSubEvent<SyncIntent>
    {
        
    }
}
