using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Rest;
using Newtonsoft.Json.Linq;
using Soap.Events.ProjectCentral;
using Soap.Events.SignalR;
using Soap.License;
using Soap.Mapping;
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
    public class MessagingAndSessionTests : IDisposable
    {
        /// <summary>The back end: keeps each request (operation name, body) and echoes a new project session.</summary>
        private class BackEnd : DelegatingHandler
        {
            public readonly List<Tuple<string, JObject>> Requests = new List<Tuple<string, JObject>>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var operation = request.RequestUri.Segments[2].TrimEnd('/');
                var body = request.Content == null ? null : JObject.Parse(await request.Content.ReadAsStringAsync());
                lock (Requests) Requests.Add(Tuple.Create(operation, body));
                var answer = operation == "LogNewProjectSession2" ? body["ProjectSession"].ToString() : "null";
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer, Encoding.UTF8, "application/json") };
            }

            public JObject Body(string operation) { lock (Requests) return Requests.Single(x => x.Item1 == operation).Item2; }
        }

        private class Helper : MelreNixAppHelper
        {
            public Helper(DelegatingHandler handler) : base(new SoapProdApiApp(new Uri("http://localhost/"), new BasicAuthenticationCredentials(), handler)) { }
            public override string Username => "user@example.com";
        }

        /// <summary>What the start sets up; the licence stays unauthorized, only its company is known.</summary>
        private static BackEnd Start()
        {
            SoapApplication.EventAggregator = new Prism.Events.EventAggregator();
            typeof(SoapApplication).GetProperty("LicenseInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new LicenseInfo { CompanyId = "company-1" });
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
            var backEnd = new BackEnd();
            MelreNixAppHelper.SetInstance(new Helper(backEnd));
            return backEnd;
        }

        private readonly object startLicence = typeof(SoapApplication).GetProperty("LicenseInfo", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        public void Dispose()
        {
            typeof(SoapApplication).GetProperty("LicenseInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, startLicence);
            MelreNixAppHelper.SetInstance(null);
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

            var logged = backEnd.Body("LogNewProjectSession2")["ProjectSession"];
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

            var revitSession = backEnd.Body("LogNewRevitSession")["RevitSession"];
            var userSession = backEnd.Body("LogNewUserSession");
            Assert.Equal("pc-1", (string)revitSession["ComputerName"]);
            Assert.Equal((string)revitSession["RevitSessionGuid"], (string)userSession["RevitSession"]["RevitSessionGuid"]);
            Assert.Equal(RevitSessionLocal.Instance.UserSession.UserSessionGuid, (string)userSession["UserSession"]["UserSessionGuid"]);
        }
    }
}
