/*
 * Keeps one lazily created shared handler whose KeepAliveListener property holds a signal listener
 * named "KeepAlive". EnsureSignalRListener creates that listener only while the property is null,
 * logging the call and forwarding an operation-tracker entry to it; DisposeSignalRListener
 * disposes it and resets the property to null so a later Ensure call builds a new one.
 */
using Soap.SignalR;
using Soap.Utils;

namespace Soap.SignalR
{
    public class KeepAliveSignalRHandler
    {
        const string KEEP_ALIVE_NAME = "KeepAlive";

        public static KeepAliveSignalRHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new KeepAliveSignalRHandler();
                }
                return instance;
            }
        }
        public SignalListener KeepAliveListener { get; set; }

        public void EnsureSignalRListener()
        {
            // The tracker entry is created before the null check, so it is made even when the call
            // returns early.
            var ot = OperationTracker.NewEntry();
            if (KeepAliveListener != null)
            {
                return;
            }

            DiagnosticLogging.Instance.LogIfEnabled(() => "KeepAliveSignalRHandler.EnsureSignalRListener()",() => ot);

            KeepAliveListener = SignalListener.Create(KEEP_ALIVE_NAME, ot.Forward());
        }

        public void DisposeSignalRListener()
        {
            if (KeepAliveListener != null)
            {
                KeepAliveListener.Dispose();
                KeepAliveListener = null;
            }
        }

        private static KeepAliveSignalRHandler instance;
    }
}
