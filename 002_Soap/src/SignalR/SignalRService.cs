using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Soap.Events.SignalR;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Revit.Applications;
using Soap.SignalR;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using static Soap.SignalR.SignalRConnectionManager;

namespace Soap.Syncing.SignalR
{
    /// <summary>
    /// The connection to the product's SignalR hub at MelreNixAppHelper.SIGNALR_HOST
    /// (Microsoft.AspNet.SignalR.Client). Every message the hub pushes is published as a
    /// SignalRMessageInfoReceivedEvent, which the listeners receive through the event aggregator;
    /// after each (re)connect the groups of all listeners are subscribed again.
    /// </summary>
    public class SignalRService : ISignalRService
    {
        private const string HubName = "GuardianHub";
        private const string ReceiveMethodName = "ReceiveMessage";
        private const string SubscribeGroupMethodName = "SubscribeGroup";
        private const string UnsubscribeGroupMethodName = "UnsubscribeGroup";

        private HubConnection connection;
        private IHubProxy hubProxy;
        private bool stopRequested;

        public bool IsConnected => connection?.State == ConnectionState.Connected;

        public string ConnectionId => connection?.ConnectionId;

        /// <summary>
        /// Set when the loaded SignalR client assembly carries the expected version but not the
        /// members this client calls, i.e. another add-in loaded a different build under the same
        /// version.
        /// </summary>
        public bool SameVersionDllConflict { get; private set; }

        public Task StartAsync()
        {
            return StartAsync(OperationTracker.NewEntry(), false);
        }

        public async Task StartAsync(OperationTracker ot, bool isReconnect)
        {
            stopRequested = false;
            try
            {
                if (connection == null)
                {
                    connection = new HubConnection("https://" + MelreNixAppHelper.SIGNALR_HOST);
                    hubProxy = connection.CreateHubProxy(HubName);
                    hubProxy.On<SignalRMessageInfo>(ReceiveMethodName, OnMessageReceived);
                    connection.Closed += () => OnClosed(OperationTracker.NewEntry());
                    connection.Reconnecting += () => ClientSyncManager.Instance.IsReconnectingInProgress = true;
                    connection.Reconnected += () => _ = OnReconnected(OperationTracker.NewEntry());
                }
                if (connection.State != ConnectionState.Disconnected)
                {
                    return;
                }
                AddLog(isReconnect ? "Reconnecting" : "Connecting", SignalRLogType.Connection, ot);
                await connection.Start().ConfigureAwait(false);
                AddLog("Connected: " + connection.ConnectionId, SignalRLogType.Connection, ot);
                await SubscribeAllGroups(ot.Forward()).ConfigureAwait(false);
                // A failed reconnect ends closed and starts again here: buffered signals go on as after a reconnect.
                ClientSyncManager.Instance.IsReconnectingInProgress = false;
                ClientSyncManager.Instance.RelayBufferedSignals(ot.Forward());
            }
            catch (Exception ex) when (ex is MissingMethodException || ex is TypeLoadException || ex is MissingFieldException)
            {
                SameVersionDllConflict = RevitUtils.IsLatestSignalrLibraryAvailable(out _, true);
                AddLog("SignalR client assembly conflict: " + ex.AllDetails(), SignalRLogType.Connection, ot);
            }
            catch (Exception ex)
            {
                AddLog("Connection failed: " + ex.AllDetails(), SignalRLogType.Connection, ot);
            }
        }

        public void Stop(OperationTracker ot)
        {
            stopRequested = true;
            AddLog("Stopping connection", SignalRLogType.Connection, ot);
            connection?.Stop();
        }

        /// <summary>
        /// Starts the connection again unless it is up, or a start is on its way, or it was
        /// stopped on purpose.
        /// </summary>
        public void EnsureReconnecting(OperationTracker ot)
        {
            if (stopRequested || connection?.State == ConnectionState.Connected || connection?.State == ConnectionState.Connecting)
            {
                return;
            }
            _ = StartAsync(ot.Forward(), true);
        }

        public Task SubscribeGroup(string groupName, OperationTracker ot)
        {
            AddLog("Subscribe group " + groupName, SignalRLogType.Connection, ot);
            return hubProxy.Invoke(SubscribeGroupMethodName, groupName);
        }

        public Task UnsubscribeGroup(string groupName, OperationTracker ot)
        {
            AddLog("Unsubscribe group " + groupName, SignalRLogType.Connection, ot);
            return hubProxy.Invoke(UnsubscribeGroupMethodName, groupName);
        }

        private async Task SubscribeAllGroups(OperationTracker ot)
        {
            var groups = Instance.GetAllGroupsToSubscribe();
            if (groups == null || !IsConnected) return;
            await Task.WhenAll(groups.Select(x => SubscribeGroup(x, ot.Forward()))).ConfigureAwait(false);
        }

        /// <summary>
        /// After a reconnect the groups are subscribed again; then the sync signals buffered
        /// meanwhile are replayed.
        /// </summary>
        private async Task OnReconnected(OperationTracker ot)
        {
            try
            {
                await SubscribeAllGroups(ot.Forward()).ConfigureAwait(false);
            }
            finally
            {
                ClientSyncManager.Instance.IsReconnectingInProgress = false;
                ClientSyncManager.Instance.RelayBufferedSignals(ot.Forward());
            }
        }

        private void OnMessageReceived(SignalRMessageInfo signalRMessageInfo)
        {
            if (signalRMessageInfo == null) return;
            AddLog("Message received: " + signalRMessageInfo.MessageType, SignalRLogType.Message, OperationTracker.NewEntry());
            SoapApplication.EventAggregator.GetEvent<SignalRMessageInfoReceivedEvent>().Publish(signalRMessageInfo);
        }

        /// <summary>
        /// A connection closed by the hub or the network is started again while listeners remain.
        /// </summary>
        private void OnClosed(OperationTracker ot)
        {
            AddLog("Connection closed", SignalRLogType.Connection, ot);
            if (!stopRequested && Instance.HasListeners)
            {
                EnsureReconnecting(ot);
            }
        }
    }
}
