/*
 * Publish-subscribe event whose payload is a bare SyncOperation object.
 */
using Soap.Models;
using Soap.Prism.Events;

namespace Soap.Events.SyncTrafficManager
{
    public class SyncWithCentralStartedEvent : PubSubEvent<SyncOperation>
    {
    }
}
