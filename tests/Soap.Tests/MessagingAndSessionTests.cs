using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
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
using Soap.Utils;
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

        /// <summary>A SignalR hub on this machine that lets a client connect over server-sent events and start.</summary>
        private static async Task Hub(HttpListener listener)
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var path = context.Request.Url.AbsolutePath;
                var answer = path.EndsWith("/negotiate") ? "{\"Url\":\"/signalr\",\"ConnectionToken\":\"t\",\"ConnectionId\":\"c\",\"DisconnectTimeout\":30,\"TryWebSockets\":false,\"ProtocolVersion\":\"2.1\",\"TransportConnectTimeout\":5}"
                    : path.EndsWith("/connect") ? "data: initialized\n\ndata: {\"C\":\"1\",\"S\":1,\"M\":[]}\n\n" : "{\"Response\":\"started\"}";
                context.Response.ContentType = path.EndsWith("/connect") ? "text/event-stream" : "application/json";
                context.Response.SendChunked = true;
                var bytes = Encoding.UTF8.GetBytes(answer);
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                await context.Response.OutputStream.FlushAsync();
                if (!path.EndsWith("/connect")) context.Response.Close();
            }
        }

        [Fact]
        public async Task ASignalBufferedWhileReconnectingGoesOnWhenTheClosedConnectionStartsAgain()
        {
            Start();
            SignalRConnectionManager.Reset();
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            var listener = new HttpListener { Prefixes = { url } };
            listener.Start();
            _ = Hub(listener);
            var connection = new HubConnection(url);
            typeof(SignalRService).GetField("connection", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SignalRConnectionManager.SignalRService, connection);
            ClientSyncManager.Instance.IsReconnectingInProgress = true;
            ClientSyncManager.Instance.SyncTrafficListener_SignalRDataReceived(new SignalRMessageInfo { MessageType = 1, Data = JObject.FromObject(new { ProjectGuid = "project-3" }) }, null, false);

            await SignalRConnectionManager.SignalRService.StartAsync(OperationTracker.NewEntry(), true);
            connection.Stop(System.TimeSpan.Zero);
            listener.Stop();

            Assert.False(ClientSyncManager.Instance.IsReconnectingInProgress);
            Assert.Single(ClientSyncManager.Instance.GetLogs().Split('\n'), x => x.Contains("for no managed project: project-3"));
        }

        [Fact]
        public async Task SignalsLeftWhenTheConnectionDropsAgainDuringTheirReplayGoOnAtTheNextReplay()
        {
            Start();
            await ClientSyncManager.Instance.WorksharedSessionStarted(ClientSyncManager.Instance.CreateDefaultOperationTracker(), null, new ProjectInfo { ProjectCookieGuid = "project-4" });
            var sessions = ClientSyncManager.Instance.GetProjectSyncManager("project-4").ProjectSyncState.AllActiveProjectSession;
            // The connection drops again while a replayed signal is handled.
            sessions.CollectionChanged += (s, e) => ClientSyncManager.Instance.IsReconnectingInProgress = true;
            ClientSyncManager.Instance.IsReconnectingInProgress = true;
            foreach (var guid in new[] { "session-a", "session-b" })
                ClientSyncManager.Instance.SyncTrafficListener_SignalRDataReceived(new SignalRMessageInfo { MessageType = SignalRMessageInfo.ProjectSessionMessageType, Data = JObject.FromObject(new { ProjectGuid = "project-4", ProjectSessionGuid = guid }) }, null, false);

            for (var replay = 0; replay < 2; replay++)
            {
                ClientSyncManager.Instance.IsReconnectingInProgress = false;
                ClientSyncManager.Instance.RelayBufferedSignals(OperationTracker.NewEntry());
            }
            ClientSyncManager.Instance.IsReconnectingInProgress = false;

            Assert.Equal(new[] { "session-a", "session-b" }, sessions.Select(x => x.ProjectSessionGuid));
        }

        [Fact]
        public void ChoosingAnotherListedOperationOrIntentMakesItCurrentAndKeepsThePreviousOne()
        {
            Connect();
            var state = new ProjectSyncState(new ProjectSyncManager(new ProjectInfo { ProjectCookieGuid = "project-5" }), null, OperationTracker.NewEntry());
            SyncOperation first = new SyncOperation { Id = "operation-1" }, second = new SyncOperation { Id = "operation-2" };
            SyncIntent firstIntent = new SyncIntent { Id = "intent-1" }, secondIntent = new SyncIntent { Id = "intent-2", Username = "user-2" };

            state.CurrentSyncOperation = first;
            state.CurrentSyncOperation = second;
            state.CurrentSyncOperation = first;
            state.CurrentSyncIntent = firstIntent;
            state.CurrentSyncIntent = secondIntent;
            state.CurrentSyncIntent = firstIntent;

            Assert.Same(first, state.CurrentSyncOperation);
            Assert.Equal(new[] { "operation-1", "operation-2" }, state.AllSyncOperations.Select(x => x.Id));
            Assert.Same(firstIntent, state.CurrentSyncIntent);
            Assert.Equal("user-2", secondIntent.Username);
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
