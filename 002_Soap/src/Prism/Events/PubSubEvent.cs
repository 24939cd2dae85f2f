using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Prism.Events
{
    /// <summary>
    /// An event with a payload. A subscriber is held weakly unless keepSubscriberReferenceAlive is
    /// set, so a subscriber that is collected stops receiving without unsubscribing. The thread
    /// option says where the handler runs: on the publisher's thread, on the UI thread, or on a
    /// pool thread; a filter lets only some payloads through.
    /// </summary>
    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            var filterReference = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive);
            return InternalSubscribe(new EventSubscription(new DelegateReference(action, keepSubscriberReferenceAlive), filterReference, threadOption, SynchronizationContext));
        }

        public void Publish(TPayload payload) => InternalPublish(payload);

        public void Unsubscribe(Action<TPayload> subscriber) => UnsubscribeDelegate(subscriber);

        public bool Contains(Action<TPayload> subscriber) => ContainsDelegate(subscriber);
    }

    /// <summary>
    /// An event without a payload, subscribed and published as PubSubEvent&lt;TPayload&gt; is.
    /// </summary>
    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread, false);

        public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, threadOption, false);

        public SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return InternalSubscribe(new EventSubscription(new DelegateReference(action, keepSubscriberReferenceAlive), null, threadOption, SynchronizationContext));
        }

        public void Publish() => InternalPublish();

        public void Unsubscribe(Action subscriber) => UnsubscribeDelegate(subscriber);

        public bool Contains(Action subscriber) => ContainsDelegate(subscriber);
    }

    /// <summary>
    /// One subscriber of an event: its handler, its filter and the thread it runs on.
    /// </summary>
    internal class EventSubscription : IEventSubscription
    {
        private readonly IDelegateReference actionReference;
        private readonly IDelegateReference filterReference;
        private readonly ThreadOption threadOption;
        private readonly SynchronizationContext synchronizationContext;

        public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, ThreadOption threadOption, SynchronizationContext synchronizationContext)
        {
            if (threadOption == ThreadOption.UIThread && synchronizationContext == null)
            {
                throw new InvalidOperationException(Messages.EventAggregatorNotConstructedOnUIThread);
            }

            this.actionReference = actionReference;
            this.filterReference = filterReference;
            this.threadOption = threadOption;
            this.synchronizationContext = synchronizationContext;
        }

        public SubscriptionToken SubscriptionToken { get; set; }

        public bool Matches(Delegate subscriber) => Equals(actionReference.Target, subscriber);

        /// <summary>
        /// None once the subscriber (or its filter's owner) has been collected.
        /// </summary>
        public Action<object[]> GetExecutionStrategy()
        {
            var action = actionReference.Target;
            var filter = filterReference?.Target;
            if (action == null || (filterReference != null && filter == null))
            {
                return null;
            }

            return arguments =>
            {
                if (filter != null && !(bool)Invoke(filter, arguments))
                {
                    return;
                }

                switch (threadOption)
                {
                    case ThreadOption.UIThread:
                        synchronizationContext.Post(_ => Invoke(action, arguments), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => Invoke(action, arguments));
                        break;
                    default:
                        Invoke(action, arguments);
                        break;
                }
            };
        }

        private static object Invoke(Delegate @delegate, object[] arguments)
        {
            try
            {
                return @delegate.DynamicInvoke(arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }

    /// <summary>
    /// Holds a delegate strongly, or weakly through its target so the subscriber can be collected.
    /// </summary>
    internal class DelegateReference : IDelegateReference
    {
        private readonly Delegate strongReference;
        private readonly WeakReference weakTarget;
        private readonly MethodInfo method;
        private readonly Type delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null)
            {
                throw new ArgumentNullException(nameof(@delegate));
            }

            if (keepReferenceAlive || @delegate.Target == null)
            {
                strongReference = @delegate;
            }
            else
            {
                weakTarget = new WeakReference(@delegate.Target);
                method = @delegate.GetMethodInfo();
                delegateType = @delegate.GetType();
            }
        }

        public Delegate Target
        {
            get
            {
                if (strongReference != null)
                {
                    return strongReference;
                }

                var target = weakTarget.Target;
                return target == null ? null : Delegate.CreateDelegate(delegateType, target, method);
            }
        }
    }
}
