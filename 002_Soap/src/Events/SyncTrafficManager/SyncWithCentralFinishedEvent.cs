/*
 * Publish-subscribe event that carries a SyncOperation directly as its payload, with no wrapper.
 */
using Soap.Models;
using Soap.Prism.Events;

namespace Soap.Events.SyncTrafficManager
{
    public class SyncWithCentralFinishedEvent : PubSubEvent<SyncOperation>
    {
    }
}
