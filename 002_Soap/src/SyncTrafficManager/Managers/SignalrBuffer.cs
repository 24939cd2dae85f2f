/*
 * Holds incoming SignalR messages and later replays them, oldest first, into ClientSyncManager's
 * SignalR data handler. AddToBuffer stamps each message with its UTC arrival time. RelayBuffered
 * drains the buffer under a lock on this instance, sorts the copy by that time and dispatches
 * outside the lock. Replay is skipped during a reconnection, and messages reached after one begins
 * are put back.
 */
namespace Soap.SyncTrafficManager.Managers {
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Newtonsoft.Json;
    using Soap.SignalR;
    using Soap.Utils;

    public class SignalrBuffer {

        private BlockingCollection<BufferredMessage> BufferredMessages { get; set; }

        /// <summary>
        /// Null messages are ignored without logging; the collection is created lazily under the
        /// same lock RelayBuffered drains with.
        /// </summary>
        public void AddToBuffer(SignalRMessageInfo signalRMessageInfo, OperationTracker ot) {
            if (signalRMessageInfo != null) {
                lock (this) {
                    if (BufferredMessages == null) {
                        BufferredMessages = new BlockingCollection<BufferredMessage>();
                    }

                    // The arrival time recorded here is the sort key used by RelayBuffered.
                    BufferredMessages.TryAdd(new BufferredMessage(signalRMessageInfo, DateTime.UtcNow, ot));
                }

                ClientSyncManager.Instance.AddLog(ot, "SignalrBuffer", "AddToBuffer() - buffered message");
            }
        }

        /// <summary>
        /// If the buffer is null or empty, nothing is logged or relayed.
        /// </summary>
        public void RelayBuffered(OperationTracker ot) {
            if (BufferredMessages?.Any() == true) {
                ClientSyncManager.Instance.AddLog(ot, "CSM", $"Entering - RelayBuffered(); Got messages: {this.BufferredMessages.Count} T: {Thread.CurrentThread.ManagedThreadId}");

                if (ClientSyncManager.Instance.IsReconnectingInProgress == false) {
                    List<BufferredMessage> bufferMessagesCopy = null;

                    lock (this) {
                        if (BufferredMessages.Count > 0) {
                            bufferMessagesCopy = new List<BufferredMessage>();
                            // Messages added after this drain stay in the buffer for the next
                            // call.
                            while (BufferredMessages.Count > 0) {
                                BufferredMessage temp = null;
                                if (BufferredMessages.TryTake(out temp) && temp != null) { bufferMessagesCopy.Add(temp); }
                            }

                            // Re-added messages keep their original timestamps, so one stamped
                            // 10:00:01 that was queued behind one stamped 10:00:05 is still
                            // relayed first.
                            bufferMessagesCopy = bufferMessagesCopy?.OrderBy(x => x.DateTime).ToList();
                        }
                    }

                    if (bufferMessagesCopy != null && bufferMessagesCopy.Any()) {
                        foreach (var message in bufferMessagesCopy) {
                            // Reconnection is checked again per message; any message skipped once
                            // reconnection starts is put back in the buffer for a later call.
                            if (ClientSyncManager.Instance.IsReconnectingInProgress == false) {
                                ClientSyncManager.Instance.AddLog(ot, "SignalrBuffer", $"Invoking message buffered on : {message.DateTime} utc, OT: {message.ot.Guid}");
                                // Dispatch runs outside the lock, so AddToBuffer can keep adding
                                // while handlers run.
                                ClientSyncManager.Instance.SyncTrafficListener_SignalRDataReceived(message.SignalRMessageInfo, message.ot, false);
                            } else {
                                lock (this) {
                                    BufferredMessages.TryAdd(message);
                                }
                            }
                        }
                    }
                }

                ClientSyncManager.Instance.AddLog(ot, "CSM", $"Exiting - RelayBuffered(); T: {Thread.CurrentThread.ManagedThreadId}");
            }
        }

        /// <summary>
        /// Pending messages are dropped, not relayed; the new collection is in place before the old
        /// one is disposed.
        /// </summary>
        public void Reset() {
            var temp = this.BufferredMessages;
            this.BufferredMessages = new BlockingCollection<BufferredMessage>();
            temp?.Dispose();
        }

        /// <summary>
        /// Pairs a message with its arrival time and the OperationTracker passed back to the
        /// handler on replay.
        /// </summary>
        public class BufferredMessage {

            public SignalRMessageInfo SignalRMessageInfo { get; set; }

            public DateTime DateTime { get; set; }

            public OperationTracker ot { get; set; }

            public BufferredMessage(SignalRMessageInfo signalRMessageInfo, DateTime dateTime, OperationTracker ot) {
                this.SignalRMessageInfo = signalRMessageInfo;
                this.DateTime = dateTime;
                this.ot = ot;
            }
        }
    }
}
