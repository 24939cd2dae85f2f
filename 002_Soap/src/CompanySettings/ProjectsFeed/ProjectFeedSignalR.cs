/*
 * Receives project activity messages over SignalR and republishes them as application events. A
 * single instance is created lazily on first access to Instance, and its constructor builds the
 * "ProjectFeed" listener and attaches the message handler. Each incoming message is turned into a
 * ProjectActivitySignalR object. Its open-project part and its active-user part are then published
 * as separate events on the application event aggregator. SubscribeOpenProject and
 * UnsubscribeOpenProject join and leave the open-project group for the current company id.
 */
using Microsoft.AspNet.SignalR.Client;
using Soap.Events;
using Soap.Events.Project;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SignalR;
using Soap.Utils;
using MelreNix;
using MelreNix.Model;
using MelreNix.SignalR;
using System;
using System.Net.Http;
using System.Net.WebSockets;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace Soap.CompanySettings.ProjectsFeed
{
    /// <summary>
    /// Singleton 
    /// </summary>
    public class ProjectFeedSignalR
    {
        private static ProjectFeedSignalR _instance;
        /// <summary>
        /// Built on first read; later reads return the same object and therefore the same listener.
        /// </summary>
        public static ProjectFeedSignalR Instance => _instance ?? (_instance = new ProjectFeedSignalR());
        public SignalListener Listener { get; private set; }


        /// <summary>
        /// Uses the in-memory license company id and falls back to the id stored on disk when the
        /// license info or its company id is null.
        /// </summary>
        private string CompanyLicenseGuid => SoapApplication.LicenseInfo?.CompanyId ?? License.LicenseInfo.LoadCompanyIdFromDisk();

        public ProjectFeedSignalR()
        {
            EnsureSignalR();
        }

        private void EnsureSignalR()
        {
            // Repeated calls keep the first listener instead of creating another one.
            if (Listener != null)
            {
                return;
            }

            var ot = new OperationTracker();
            Listener = SignalListener.Create("ProjectFeed", ot);

            // Detaching before attaching keeps the handler attached once, even if this code runs
            // again on the same listener.
            Listener.SignalRDataReceived -= Listener_SignalRDataReceived;
            Listener.SignalRDataReceived += Listener_SignalRDataReceived;
            
        }

        private void Listener_SignalRDataReceived(Soap.SignalR.SignalRMessageInfo data, Soap.Utils.OperationTracker ot, bool isSimulated)
        {
            // Messages that arrive while the license is not authorized, or that are null, are
            // dropped before any parsing.
            if (!SoapApplication.LicenseInfo_IsAuthorized || data == null) return;

            try
            {
                var projectActivity = ReceivedProjectActivity(data);

                if (projectActivity != null)
                {
                    // One message can raise both events; the open-project event is published
                    // before the active-user event.
                    if (projectActivity.CurrentOpenProject != null)
                    {
                        var args = new OpenProjectChangeEventArgs { OpenProjectDetail = projectActivity.CurrentOpenProject };
                        SoapApplication.EventAggregator.GetEvent<OpenProjectChangeEvent>().Publish(args);
                    }

                    if (projectActivity.ActiveUser != null)
                    {
                        var args = new ProjectActiveUserEventArgs { ActiveUser = projectActivity.ActiveUser };
                        SoapApplication.EventAggregator.GetEvent<ProjectActiveUserEvent>().Publish(args);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        
        private ProjectActivitySignalR ReceivedProjectActivity(SignalRMessageInfo signalRMessage)
        {
            ProjectActivitySignalR projectActivity = null;

            // Any other message type returns null, so the handler publishes nothing for it.
            if (signalRMessage != null && signalRMessage.MessageType == SignalRMessageType.ProjectActivity)
            {
                var messageJson = signalRMessage.Data;
                var messageJObj = messageJson as JObject;
                // Data arriving as a JObject is converted with ToObject; data that is already the
                // typed object is cast; anything else gives null.
                projectActivity = messageJObj?.ToObject<ProjectActivitySignalR>() ??
                                   messageJson as ProjectActivitySignalR;
            }

            return projectActivity;
        }

        public void SubscribeOpenProject(OperationTracker ot)
        {
            // The group name comes from the company id, so subscribe and unsubscribe target the
            // same group.
            string groupName = SignalRGroupHelper.GetGroupName_ForOpenProject(CompanyLicenseGuid);

            Listener.SubscribeToGroup(groupName, ot.Forward());
        }

        public void UnsubscribeOpenProject(OperationTracker ot)
        {
            string groupName = SignalRGroupHelper.GetGroupName_ForOpenProject(CompanyLicenseGuid);

            Listener.UnSubscribeToGroup(groupName, ot.Forward());
        }
        
    }
}
