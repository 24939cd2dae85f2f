/*
 * Returns an event of the requested type, which must derive from EventBase and have a
 * parameterless constructor.
 */
namespace Soap.Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
