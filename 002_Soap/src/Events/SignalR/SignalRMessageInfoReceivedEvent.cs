using Soap.SignalR;
using Soap.Prism.Events;

namespace Soap.Events.SignalR
{
    /// <summary>
    /// Activity Feed information received event
    /// </summary>
    public class SignalRMessageInfoReceivedEvent : PubSubEvent<SignalRMessageInfo>
    {
    }
}
