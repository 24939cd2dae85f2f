using System;
using System.Collections.Generic;
using System.Threading;

namespace Soap.Prism.Events
{
    /// <summary>
    /// Hands out one instance of each event type. Built on the UI thread, it keeps that thread's
    /// synchronization context for subscriptions with ThreadOption.UIThread.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext synchronizationContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out var existingEvent))
                {
                    existingEvent = new TEventType { SynchronizationContext = synchronizationContext };
                    events[typeof(TEventType)] = existingEvent;
                }

                return (TEventType)existingEvent;
            }
        }
    }

    /// <summary>
    /// Identifies one subscription, to unsubscribe it or ask whether it is still there.
    /// </summary>
    public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid token = Guid.NewGuid();
        private Action<SubscriptionToken> unsubscribeAction;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction = null)
        {
            this.unsubscribeAction = unsubscribeAction;
        }

        /// <summary>Ends the subscription this token stands for; a second call does nothing.</summary>
        public void Dispose()
        {
            unsubscribeAction?.Invoke(this);
            unsubscribeAction = null;
        }

        public bool Equals(SubscriptionToken other) => other != null && token == other.token;

        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

        public override int GetHashCode() => token.GetHashCode();
    }

    /// <summary>
    /// Keeps an event's subscriptions. A subscription whose subscriber is gone (a weak reference
    /// that was collected) is dropped at the next publish.
    /// </summary>
    public abstract class EventBase
    {
        private readonly List<IEventSubscription> subscriptions = new List<IEventSubscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        protected SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
        {
            eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
            lock (subscriptions)
            {
                subscriptions.Add(eventSubscription);
            }

            return eventSubscription.SubscriptionToken;
        }

        protected void InternalPublish(params object[] arguments)
        {
            var executionStrategies = new List<Action<object[]>>();
            lock (subscriptions)
            {
                for (var i = subscriptions.Count - 1; i >= 0; i--)
                {
                    var executionStrategy = subscriptions[i].GetExecutionStrategy();
                    if (executionStrategy == null)
                    {
                        subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        executionStrategies.Insert(0, executionStrategy);
                    }
                }
            }

            foreach (var executionStrategy in executionStrategies)
            {
                executionStrategy(arguments);
            }
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                subscriptions.RemoveAll(x => Equals(x.SubscriptionToken, token));
            }
        }

        public bool Contains(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                return subscriptions.Exists(x => Equals(x.SubscriptionToken, token));
            }
        }

        protected void UnsubscribeDelegate(Delegate subscriber)
        {
            lock (subscriptions)
            {
                var subscription = subscriptions.Find(x => (x as EventSubscription)?.Matches(subscriber) == true);
                if (subscription != null)
                {
                    subscriptions.Remove(subscription);
                }
            }
        }

        protected bool ContainsDelegate(Delegate subscriber)
        {
            lock (subscriptions)
            {
                return subscriptions.Exists(x => (x as EventSubscription)?.Matches(subscriber) == true);
            }
        }
    }
}
