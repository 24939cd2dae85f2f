/*
 * Holds a subscription token and supplies an action that takes an object array.
 */
using System;

namespace Soap.Prism.Events
{
    public interface IEventSubscription
    {
        SubscriptionToken SubscriptionToken { get; set; }
        Action<object[]> GetExecutionStrategy();
    }
}
