/*
 * Listener contract: it has a name and group names, subscribes to groups while tracking the
 * operation, receives SignalRMessageInfo data, and stores the event aggregator SubscriptionToken
 * it is given. It is IDisposable, so its owner must dispose it.
 */
using Soap.Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Soap.SignalR
{
    public interface ISignalListener : IDisposable
    {
        string Name { get; set; }
        ObservableCollection<string> GroupNames { get; set; }
        void SubscribeToGroup(string groupName, Utils.OperationTracker ot);
        List<string> GetSubscribedGroups();
        void DataReceivedAggregator(SignalRMessageInfo obj);
        /// <summary>
        /// Stores the token that GetEventAgregatorToken returns later.
        /// </summary>
        void SetEventAggregatorToken(SubscriptionToken subscriptionToken);
        SubscriptionToken GetEventAgregatorToken();
    }
}
