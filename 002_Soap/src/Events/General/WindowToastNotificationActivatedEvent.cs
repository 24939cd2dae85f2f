/*
 * Publish-subscribe event whose payload is the activated toast notification itself.
 */
using Soap.Model.Notifications;
using Soap.Prism.Events;

namespace Soap.Events.General
{
    public class WindowToastNotificationActivatedEvent : PubSubEvent<WindowToastNotification>
    {
    }
}
