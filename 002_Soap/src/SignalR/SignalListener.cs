using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.Prism.Events;
using Soap.Utils;

namespace Soap.SignalR
{
    /// <summary>
    /// A named listener registered with the SignalR connection manager: it keeps the hub groups it
    /// subscribed to and hands every message the hub pushes to its SignalRDataReceived handlers.
    /// Disposing it removes it from the manager, which leaves its groups and disconnects after the
    /// last listener.
    /// </summary>
    public class SignalListener : ISignalListener
    {
        private SubscriptionToken eventAggregatorToken;
        private bool disposed;

        private SignalListener(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The message, the tracker of its handling, and whether it was replayed locally rather
        /// than received from the hub.
        /// </summary>
        public event Action<SignalRMessageInfo, OperationTracker, bool> SignalRDataReceived;

        public string Name { get; set; }

        public ObservableCollection<string> GroupNames { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// Creates the listener and adds it to the connection manager, which connects when needed.
        /// </summary>
        public static SignalListener Create(string name, OperationTracker ot)
        {
            var listener = new SignalListener(name);
            SignalRConnectionManager.Instance.AddListener(listener, ot);
            return listener;
        }

        public void SubscribeToGroup(string groupName, OperationTracker ot)
        {
            if (string.IsNullOrWhiteSpace(groupName) || GroupNames.Contains(groupName)) return;
            GroupNames.Add(groupName);
            SignalRConnectionManager.AddLog($"'{Name}' subscribing to group '{groupName}'", SignalRConnectionManager.SignalRLogType.Other, ot);
            _ = SignalRConnectionManager.Instance.SubscribeToGroup(groupName, ot);
        }

        /// <summary>
        /// The hub group is left only when no other listener still subscribes to it.
        /// </summary>
        public void UnSubscribeToGroup(string groupName, OperationTracker ot)
        {
            if (!GroupNames.Remove(groupName)) return;
            SignalRConnectionManager.AddLog($"'{Name}' unsubscribing from group '{groupName}'", SignalRConnectionManager.SignalRLogType.Other, ot);
            if (SignalRConnectionManager.Instance.GetAllGroupsToSubscribe()?.Contains(groupName) != true)
            {
                _ = SignalRConnectionManager.Instance.UnsubscribeToGroup(groupName, ot);
            }
        }

        public List<string> GetSubscribedGroups()
        {
            return GroupNames.ToList();
        }

        public void DataReceivedAggregator(SignalRMessageInfo obj)
        {
            SignalRDataReceived?.Invoke(obj, OperationTracker.NewEntry(), false);
        }

        public void SetEventAggregatorToken(SubscriptionToken subscriptionToken)
        {
            eventAggregatorToken = subscriptionToken;
        }

        public SubscriptionToken GetEventAgregatorToken()
        {
            return eventAggregatorToken;
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            SignalRConnectionManager.Instance.RemoveListener(this, OperationTracker.NewEntry());
        }
    }
}
