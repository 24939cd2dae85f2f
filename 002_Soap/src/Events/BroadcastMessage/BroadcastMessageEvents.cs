/*
 * Declares two publish-subscribe events, one for a received broadcast message and one for a seen
 * message. Each carries the message together with its content in its argument object.
 */
using Soap.Models;
using Soap.Prism.Events;

namespace Soap.Events.BroadcastMessage
{

    public class MessageReceivedEvent : PubSubEvent<MessageReceivedEventArgs>
    {
    }


    public class MessageReceivedEventArgs
    {
        public BroadcastMessageWithContent MessageWithContent { get; set; }
    }

    public class MessageSeenEvent : PubSubEvent<MessageSeenEventArgs>
    {
    }

    public class MessageSeenEventArgs
    {
        public BroadcastMessageWithContent MessageWithContent { get; set; }
    }
}
