/*
 * Keeps one shared connection manager that starts the SignalR service when a listener is
 * registered and stops it once the last listener is gone. AddListener records the listener, starts
 * a background connect if not already connected, and subscribes the listener's
 * DataReceivedAggregator to SignalRMessageInfoReceivedEvent, storing the token on the listener.
 * RemoveListener drops the listener and unsubscribes its token. In the background, it also leaves
 * each group the listener reports and disconnects if no listeners remain. SignalRService and the
 * log collection are static, so they outlive Reset, which only replaces the manager instance. Log
 * entries are appended through the UI dispatcher, and connection entries also go to diagnostic
 * logging.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Soap.Events.SignalR;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Prism.Events;
using Soap.Revit.Applications;
using Soap.Syncing.SignalR;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using Task = System.Threading.Tasks.Task;

namespace Soap.SignalR
{

    public class SignalRConnectionManager
    {
        /// <summary>
        /// Static, so every manager instance, including one made after Reset, exposes the same
        /// entries through LogList; each entry holds the time, the log kind and the formatted line.
        /// </summary>
        private static ObservableCollection<Tuple<DateTime, SignalRLogType, String>> Logs = new ObservableCollection<Tuple<DateTime, SignalRLogType, String>>();

        public enum SignalRLogType { Connection, Message, Other }

        /// <summary>
        ///   Dispatcher to UI thread
        /// </summary>
        public static Dispatcher UIDispatcher { get; set; }

        private static SignalRConnectionManager _instance { get; set; }

        /// <summary>
        /// Created lazily on first read and reused until Reset clears it.
        /// </summary>
        public static SignalRConnectionManager Instance
        {
            get { return _instance ?? (_instance = new SignalRConnectionManager()); }
        }

        /// <summary>
        /// Reads Listeners once into a local so that a null collection, possible because the setter
        /// is public, yields false instead of throwing.
        /// </summary>
        public bool HasListeners
        {
            get
            {
                var listeners = Listeners;
                if (listeners == null) return false;
                return listeners.Any();
            }
        }

        /// <summary>
        /// Discards the current instance and reads Instance so a fresh manager with an empty
        /// listener collection exists at once; the static SignalRService and Logs are kept.
        /// </summary>
        public static void Reset()
        {
            _instance = null;
            var x = Instance;
        }

        public SignalRConnectionManager()
        {

        }

        public ObservableCollection<ISignalListener> Listeners { get; set; } = new ObservableCollection<ISignalListener>();

        /// <summary>
        /// A null listener is ignored before any log or subscription. The token returned by
        /// Subscribe is handed to the listener so RemoveListener can later unsubscribe exactly this
        /// subscription.
        /// </summary>
        public void AddListener(ISignalListener listener, OperationTracker ot)
        {
            if (listener == null) return;
            AddLog("Adding listener '" + listener.Name + "'", SignalRLogType.Other, ot);
            Listeners.Add(listener);

            OnListenerAdded(listener, ot);

            // ● EventAggregator approach

            SubscriptionToken token = SoapApplication.EventAggregator.GetEvent<SignalRMessageInfoReceivedEvent>()
                .Subscribe(listener.DataReceivedAggregator);
            listener.SetEventAggregatorToken(token);
        }

        /// <summary>
        /// OnListenerRemoved is not awaited, so this returns before the group unsubscribes and the
        /// possible disconnect have finished.
        /// </summary>
        public void RemoveListener(ISignalListener listener, OperationTracker ot)
        {
            AddLog("Removing listener '" + listener.Name + "'", SignalRLogType.Other, ot);

            if (Listeners.Contains(listener))
            {
                Listeners.Remove(listener);
            }

            OnListenerRemoved(listener, ot.Forward());


            // ● EventAggregator approach

            SubscriptionToken token = listener.GetEventAgregatorToken();
            // Uses the token stored on the listener by AddListener.
            SoapApplication.EventAggregator.GetEvent<SignalRMessageInfoReceivedEvent>().Unsubscribe(token);
        }

        /// <summary>
        /// Starts a connection only when IsConnected is false; the connect itself runs on a
        /// background task.
        /// </summary>
        protected void OnListenerAdded(ISignalListener listener, OperationTracker ot)
        {
            if (!IsConnected)
                ConnectSignalR(ot);
        }

        protected async Task OnListenerRemoved(ISignalListener listener, OperationTracker ot)
        {
            if (listener == null) return;


            // The group unsubscribes run in parallel, and any error from them is swallowed, so a
            // failed unsubscribe never skips the disconnect check. HasListeners is read after the
            // listener was removed, so removing the last one disconnects.
            await Task.Factory.StartNew(() =>
            {
                try
                {
                    // unsubscribe in the Background 

                    Task.WaitAll(listener.GetSubscribedGroups().Select(x => Task.Run(async () => await UnsubscribeToGroup(x, ot.Forward()).ConfigureAwait(false))).ToArray());
                }
                catch
                {
                }

                // if there are no more listeners, disconnect signalR!
                if (!HasListeners)
                {
                    DisconnectSignalR(ot.Forward());
                }

            }).ConfigureAwait(false);
        }

        public static SignalRService SignalRService { get; set; }

        /// <summary>
        /// The started task is not observed, so errors from StartAsync do not reach the caller.
        /// </summary>
        protected void ConnectSignalR(OperationTracker ot)
        {
            Task.Factory.StartNew(() =>
                ConnectSignalRAsync(ot).ConfigureAwait(false));
        }


        public  void DisconnectSignalR(OperationTracker ot)
        {
            SignalRService?.Stop(ot);
        }

        /// <summary>
        /// False while no service has been created.
        /// </summary>
        public bool IsConnected => SignalRService?.IsConnected == true;

        /// <summary>
        /// Creates the shared service on the first connect and reuses it afterwards, for example
        /// after DisconnectSignalR stopped it.
        /// </summary>
        private async Task ConnectSignalRAsync(OperationTracker ot)
        {
            if (SignalRService == null)
            {
                AddLog("Creating SignalrService instance", SignalRLogType.Connection, ot);
                SignalRService = new SignalRService();
            }

            AddLog("Starting connection", SignalRLogType.Connection, ot);
            await SignalRService.StartAsync(ot.Forward(), false).ConfigureAwait(false);
        }


        /// <summary>
        /// Union of every listener's groups without duplicates, e.g. listeners with {A, B} and {B,
        /// C} give [A, B, C].
        /// </summary>
        public List<string> GetAllGroupsToSubscribe()
        {
            return Listeners?.SelectMany(x => x.GetSubscribedGroups())?.Distinct()?.ToList();
        }


        /// <summary>
        /// Does nothing while disconnected. Failures are logged through ClientSyncManager with the
        /// connection state and then rethrown.
        /// </summary>
        internal async Task UnsubscribeToGroup(string groupName, OperationTracker ot)
        {
            try
            {
                if (IsConnected)
                    await SignalRService.UnsubscribeGroup(groupName, ot.Forward()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ClientSyncManager.Instance.AddLog(ot, "---", $"SignalR isConnected :{IsConnected}, Error in UnsubscribeToGroup (name:{groupName}): {ex.AllDetails()}");
                throw;
            }
        }

        /// <summary>
        /// Same pattern as UnsubscribeToGroup: skipped while disconnected, errors logged and
        /// rethrown.
        /// </summary>
        internal async Task SubscribeToGroup(string groupName, OperationTracker ot)
        {
            try
            {
                if (IsConnected)
                    await SignalRService.SubscribeGroup(groupName, ot.Forward()).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                ClientSyncManager.Instance.AddLog(ot, "---", $"SignalR isConnected :{IsConnected}, Error in SubscribeToGroup (name:{groupName}): {ex.AllDetails()}");
                throw;
            }
        }


        public ObservableCollection<Tuple<DateTime, SignalRLogType, String>> LogList => Logs;

        /// <summary>
        /// Returns without logging once the UI dispatcher has begun or finished shutting down,
        /// since the entry is added through it.
        /// </summary>
        public static void AddLog(string logText, SignalRLogType type, OperationTracker ot)
        {
            if (UIDispatcher.HasShutdownStarted || UIDispatcher.HasShutdownFinished)
                return;

            var now = DateTime.Now;
            string logLine = null;
            // Two spaces per tracker level, e.g. level 3 gives six spaces; a null tracker gives no
            // indent and an empty id before the dash.
            var levelIndent = String.Join("", Enumerable.Repeat("  ", ot?.Level ?? 0));                  // fancy indent

            logLine = ot?.Guid + " - " + levelIndent + logText;

            // The timestamp is taken before queuing, so it records when AddLog ran, not when the
            // UI thread adds the entry.
            UIDispatcher.InvokeAsync(() => { Logs.Add(Tuple.Create(now, type, logLine)); });


            // Only connection entries reach diagnostic logging, and they carry the raw text
            // without id or indent.
            if (type == SignalRLogType.Connection)
                DiagnosticLogging.Instance.LogIfEnabled(() => "SignalR log: " + logText, () => ot);
        }




        /// <summary>
        /// No effect when no service has been created.
        /// </summary>
        public void EnsureReconnecting(OperationTracker ot)
        {
            SignalRService?.EnsureReconnecting(ot.Forward());
        }

        public Exception PingSignalrService()
        {
            return InternetConnection.CanPingHost(MelreNixAppHelper.SIGNALR_HOST, 2000);
        }

        public bool IsSignalrServiceAccessible()
        {
            return InternetConnection.CanReachHost(MelreNixAppHelper.SIGNALR_HOST, 0);
        }
        /// <summary>
        /// Reads the flag from the shared service, so SignalRService must already exist.
        /// </summary>
        public bool IsSameVersionDLLConflict()
        {
            return SignalRService.SameVersionDllConflict;
        }



    }


}
