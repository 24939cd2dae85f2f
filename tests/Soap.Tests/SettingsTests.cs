using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Microsoft.Rest;
using Newtonsoft.Json.Linq;
using Soap.License;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Xunit;

namespace Soap.Tests
{
    // The settings menu's jobs below their windows (the views and view models name WPF types and
    // don't load on Mono): company settings saved, a stand-in document registered, a one-time
    // password made, each through the back-end client and a loopback handler.
    public class SettingsTests
    {
        /// <summary>Answers each operation whose name the path holds; others get 404.</summary>
        private class Loopback : DelegatingHandler
        {
            public readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
            public readonly List<(string Path, string Body)> Requests = new List<(string, string)>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var body = request.Content == null ? null : await request.Content.ReadAsStringAsync();
                lock (Requests) Requests.Add((request.RequestUri.AbsolutePath, body));
                var answer = Answers.FirstOrDefault(x => request.RequestUri.AbsolutePath.Contains("/" + x.Key + "/"));
                return answer.Key == null
                    ? new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("") }
                    : new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(answer.Value, Encoding.UTF8, "application/json") };
            }

            public string BodyOf(string operation) => Requests.LastOrDefault(x => x.Path.Contains("/" + operation + "/")).Body;
        }

        private class LoopbackHelper : MelreNixAppHelper
        {
            public LoopbackHelper(ISoapProdApiApp client) : base(client) { }
        }

        /// <summary>Points the app's back-end helper at the loopback, signed in as an unlicensed company user.</summary>
        private static Loopback Connect()
        {
            var loopback = new Loopback();
            var client = new SoapProdApiApp(new Uri("http://localhost/"), new BasicAuthenticationCredentials(), loopback);
            var helper = new LoopbackHelper(client);
            typeof(MelreNixAppHelper).GetField("_apiClientWithHigherTimeout", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(helper, client);
            MelreNixAppHelper.SetInstance(helper);
            typeof(SoapApplication).GetProperty("LicenseInfo", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new LicenseInfo { CompanyId = "company-1", UserName = "admin" });
            return loopback;
        }

        [Fact]
        public async Task CompanySettingsOkSendsTheEditedWorkspace()
        {
            var loopback = Connect();
            loopback.Answers["UpdateCompanyConfig5"] = "{}";
            var copy = new BasicCacheData { PrimaryWorkspace = new WorkspaceInfo { WorkspaceGuid = "ws-1" } };

            copy.Action_Workspace_UpdateUpgradeProjectProtectionSettings(true);
            var summary = await copy.Save(saveCompany: true, saveUser: false, saveSamlBlob: false);

            Assert.NotNull(summary);
            Assert.True((bool?)JObject.Parse(loopback.BodyOf("UpdateCompanyConfig5")).SelectToken("$..EnableUpgradeRevitFileProtection"));
        }

        [Fact]
        public async Task CompanySettingsOkSendsAWorkspaceLeftAsItWas()
        {
            // OK after changing only admins or logos still saves the company, so its refresh follows.
            var loopback = Connect();
            loopback.Answers["UpdateCompanyConfig5"] = "{}";
            var copy = new BasicCacheData { PrimaryWorkspace = new WorkspaceInfo { WorkspaceGuid = "ws-1" } };

            Assert.NotNull(await copy.Save(saveCompany: true, saveUser: false, saveSamlBlob: false));
            Assert.Equal("ws-1", (string)JObject.Parse(loopback.BodyOf("UpdateCompanyConfig5")).SelectToken("$..WorkspaceGuid"));
        }

        [Fact]
        public void RegisteringAStandInDocumentSendsItAndWritesTheCookie()
        {
            var loopback = Connect();
            loopback.Answers["GetMatchingRegistrationRecord2"] = "null";
            loopback.Answers["RegisterNewDocument4"] = "{\"ProjectCookieGuid\":\"cookie-1\",\"ProjectName\":\"Tower\"}";
            var document = new Document(title: "Tower");
            document.ProjectInformation = new Autodesk.Revit.DB.ProjectInfo(document);
            SessionLightCacheSync.Instance.BasicCache = new BasicCacheData();

            var project = SoapApplication.RegisterAsANewProject(new WorkspaceInfo { WorkspaceGuid = "ws-1" }, document, new RegistrationSettings(),
                DocumentInformation.Create(document), false, "-", false, true);

            Assert.Equal("cookie-1", project?.ProjectCookieGuid);
            Assert.Contains("Tower", loopback.BodyOf("RegisterNewDocument4"));
            Assert.False(string.IsNullOrEmpty(MappingHelper.GetSoapDocumentCookie(document)));
            Assert.Same(project, SessionLightCacheSync.Instance.BasicCache.OpenProjects.Single());
        }

        [Fact]
        public async Task OneTimePasswordComesFromTheBackEnd()
        {
            var loopback = Connect();
            loopback.Answers["CreateOTP"] = "\"123456\"";

            Assert.Equal("123456", await MelreNixAppHelper.Instance.CreateOTPAsync());
        }
    }
}
