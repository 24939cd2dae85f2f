/*
 * Shares one SignalR listener named ProjectCentral among Project Central windows through a lazily
 * created static instance. Each subscription is stored under the key instanceId plus groupName.
 * The listener is created on the first subscribe, drops a group once no key maps to it, and is
 * disposed when no key is left. Incoming messages are converted to the type each message reports
 * and passed to ProjectCentralSignalRDataDistributor.
 */
using Newtonsoft.Json.Linq;
using Soap.Events.ProjectCentral;
using Soap.SignalR;
using Soap.Utils;
using MelreNix.SignalR;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.ProjectCentral
{
    public class ProjectCentralSignalRHandler
    {
        private static ProjectCentralSignalRHandler instance;

        public static ProjectCentralSignalRHandler Instance
        {
            get
            {
                if (instance == null)
                    instance= new ProjectCentralSignalRHandler();

                return instance;
            }
        }

        /// <summary>
        /// The key is instanceId concatenated with groupName, so instance abc and group g1 give
        /// abcg1. The value is the group name, used to tell whether any window still needs that
        /// group.
        /// </summary>
        Dictionary<string, string> _subscribers = new Dictionary<string, string>();
        public SignalListener ProjectCentralListener { get; set; }
        private void EnsureSignalRListener(OperationTracker ot)
        {
            if (ProjectCentralListener != null)
                return;

            ProjectCentralListener = SignalListener.Create("ProjectCentral", ot);

            ProjectCentralListener.SignalRDataReceived += ProjectCentralListener_SignalRDataReceived;
        }

        public void SubscribeToGroup(string instanceId, string groupName)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"SubscribeToGroup(): {groupName}", () => ot);

            // The listener is ensured before the arguments are checked, so a call with a blank id
            // or group still creates it.
            EnsureSignalRListener(ot.Forward());

            if (string.IsNullOrWhiteSpace(instanceId) || string.IsNullOrWhiteSpace(groupName))
                return;
            var key = instanceId + groupName;

            // A repeated call for the same instance and group is ignored. A different instance on
            // the same group adds its own key and calls the listener's SubscribeToGroup again.
            if (!_subscribers.ContainsKey(key))
            {
                _subscribers.Add(key, groupName);
                ProjectCentralListener.SubscribeToGroup(groupName, ot.Forward());
            }
        }

        public void UnsubscribeToGroup(string instanceId, string groupName)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"in UnsubscribeToGroup()", () => ot);

            if (string.IsNullOrWhiteSpace(instanceId) || string.IsNullOrWhiteSpace(groupName))
                return;
            
            var key = instanceId + groupName;

            if (_subscribers.ContainsKey(key))
            {
                _subscribers.Remove(key);
            }
            // With keys for instances a and b on group g, unsubscribing a keeps g on the listener.
            // Unsubscribing b then removes g and, since the dictionary is now empty, disposes the
            // listener.
            if (!_subscribers.Any(x => string.Equals(x.Value, groupName)))
            {
                ProjectCentralListener.UnSubscribeToGroup(groupName, ot.Forward());

                DisposeIfNotActive();
            }
        }

        private void ProjectCentralListener_SignalRDataReceived(SignalRMessageInfo signalRMessageInfo, OperationTracker ot, bool isSimulated)
        {
            try
            {
                Type type = signalRMessageInfo.GetMessageType();
                var jobject = signalRMessageInfo.Data as JObject;
                // Any exception while converting or distributing is caught and ignored, and a null
                // conversion result is not distributed.
                object data = jobject.ToObject(type);

                if (data != null)
                    ProjectCentralSignalRDataDistributor.Distribute(data);
            }
            catch
            {

            }
        }

        private void DisposeIfNotActive()
        {
            if (_subscribers.Count == 0)
            {
                DisposeSignalRListener();
            }
        }

        private void DisposeSignalRListener()
        {
            if (ProjectCentralListener != null)
            {
                // Unhooking before disposal and clearing the property lets EnsureSignalRListener
                // build a fresh listener on the next subscribe.
                ProjectCentralListener.SignalRDataReceived -= ProjectCentralListener_SignalRDataReceived;
                ProjectCentralListener.Dispose();
                ProjectCentralListener = null;
            }
        }
    }
}
