/*
 * Publish-subscribe event that passes a SyncOperation directly as its payload.
 */
using Soap.Models;
using Soap.Prism.Events;

namespace Soap.Events.SyncTrafficManager
{
    public class SyncOperationChangedEvent : PubSubEvent<SyncOperation>
    {

    }
}
