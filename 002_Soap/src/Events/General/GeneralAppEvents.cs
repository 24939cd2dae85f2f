/*
 * Declares an event that carries an internet-availability flag and an internal event that carries
 * no payload.
 */
using Soap.Prism.Events;

namespace Soap.Events.General
{
    public class InternetAvailabilityChangedEvent : PubSubEvent<bool> { }

    internal class SecretModeChangedEvent : PubSubEvent { }
}
