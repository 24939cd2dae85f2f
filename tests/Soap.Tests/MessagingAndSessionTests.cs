using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using Soap.Events.ProjectCentral;
using Soap.Events.SignalR;
using Soap.License;
using Soap.Models;
using Soap.ProjectCentral;
using Soap.Revit.Applications;
using Soap.SignalR;
using Soap.Syncing.SignalR;
using Soap.SyncTrafficManager.Managers;
using Xunit;

namespace Soap.Tests
{
    // Hub messages, sync traffic and sessions, with the back end and the hub on this machine.
    public class MessagingAndSessionTests : LoopbackTests
    {
        /// <summary>What the start sets up, the back end connected; the licence stays unauthorized.</summary>
        private static Loopback Start()
        {
            SoapApplication.EventAggregator = new Prism.Events.EventAggregator();
            // SignalR's log goes to the UI dispatcher, which drops lines once it shuts down (Mono's has no InvokeAsync).
            Dispatcher dispatcher = null;
            var thread = new Thread(() => dispatcher = Dispatcher.CurrentDispatcher);
            thread.Start();
            thread.Join();
            dispatcher.InvokeShutdown();
            SignalRConnectionManager.UIDispatcher = dispatcher;
            var hub = new SignalRService();
            typeof(SignalRService).GetField("connection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(hub, new HubConnection("http://127.0.0.1:9/"));
            SignalRConnectionManager.SignalRService = hub;
            var backEnd = Connect();
            backEnd.Answers["LogNewProjectSession2"] = body => JObject.Parse(body)["ProjectSession"].ToString();
            return backEnd;
        }

        private static void Publish(int messageType, object data) =>
            SoapApplication.EventAggregator.GetEvent<SignalRMessageInfoReceivedEvent>().Publish(new SignalRMessageInfo { MessageType = messageType, Data = JObject.FromObject(data) });

        [Fact]
        public void EachHubMessageTypeReachesProjectCentralOnce()
        {
            Start();
            var feeds = new List<ActivityFeed>();
            var sessions = new List<ProjectSession>();
            SoapApplication.EventAggregator.GetEvent<ActivityFeedReceivedEvent>().Subscribe(feeds.Add, true);
            SoapApplication.EventAggregator.GetEvent<ProjectSessionReceivedEvent>().Subscribe(sessions.Add, true);
            ProjectCentralSignalRHandler.Instance.SubscribeToGroup("window-1", "ProjectCentralAdmin-company-1-project-1");

            Publish(SignalRMessageType.ActivityFeed, new { ReferredDocumentType = 2 });
            Publish(SignalRMessageInfo.ProjectSessionMessageType, new { ProjectSessionGuid = "session-1" });

            Assert.Equal(2, feeds.Single().ReferredDocumentType);
            Assert.Equal("session-1", sessions.Single().ProjectSessionGuid);
        }

        [Fact]
        public async Task AWorksharedSessionGoesOnWithTheOpenedProjectSessionAndHearsItsSyncGroupOnce()
        {
            var backEnd = Start();
            var opened = RevitSessionLocal.Instance.UserSession.AddProjectSession("company-1", "project-1");

            await ClientSyncManager.Instance.WorksharedSessionStarted(ClientSyncManager.Instance.CreateDefaultOperationTracker(), null, new ProjectInfo { ProjectCookieGuid = "project-1" });
            Publish(1, new { ProjectGuid = "project-2" });

            var logged = JObject.Parse(backEnd.BodyOf("LogNewProjectSession2"))["ProjectSession"];
            Assert.Equal(opened.ProjectSessionGuid, (string)logged["ProjectSessionGuid"]);
            Assert.Equal(opened.UserSessionGuid, (string)logged["UserSessionGuid"]);
            var listener = SignalRConnectionManager.Instance.Listeners.Single(x => x.Name == "SyncTraffic");
            Assert.Equal(new[] { "ProjectSyncTrafficUser-company-1-project-1" }, listener.GetSubscribedGroups());
            Assert.Single(ClientSyncManager.Instance.GetLogs().Split('\n'), x => x.Contains("for no managed project: project-2"));
        }

        [Fact]
        public async Task TheRevitAndUserSessionsAreLoggedOnceAtStartOrSignIn()
        {
            var backEnd = Start();
            var userInfo = new UserInfo { Machine = "pc-1", AppVersion = "1.0" };

            await RevitSessionLocal.Instance.LogNewRevitAndUserSessionAsync(userInfo, "company-1");
            await RevitSessionLocal.Instance.LogNewRevitAndUserSessionAsync(userInfo, "company-1");

            var revitSession = JObject.Parse(backEnd.BodyOf("LogNewRevitSession"))["RevitSession"];
            var userSession = JObject.Parse(backEnd.BodyOf("LogNewUserSession"));
            Assert.Equal("pc-1", (string)revitSession["ComputerName"]);
            Assert.Equal((string)revitSession["RevitSessionGuid"], (string)userSession["RevitSession"]["RevitSessionGuid"]);
            Assert.Equal(RevitSessionLocal.Instance.UserSession.UserSessionGuid, (string)userSession["UserSession"]["UserSessionGuid"]);
        }
    }
}
