using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;
using Soap.LoadIntersepter.InterseptedElements;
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
    public class SettingsTests : LoopbackTests
    {
        [Fact]
        public async Task CompanySettingsOkSendsTheEditedWorkspace()
        {
            var loopback = Connect();
            loopback.Answers["UpdateCompanyConfig5"] = _ => "{}";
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
            loopback.Answers["UpdateCompanyConfig5"] = _ => "{}";
            var copy = new BasicCacheData { PrimaryWorkspace = new WorkspaceInfo { WorkspaceGuid = "ws-1" } };

            Assert.NotNull(await copy.Save(saveCompany: true, saveUser: false, saveSamlBlob: false));
            Assert.Equal("ws-1", (string)JObject.Parse(loopback.BodyOf("UpdateCompanyConfig5")).SelectToken("$..WorkspaceGuid"));
        }

        [Fact]
        public void RegisteringAStandInDocumentSendsItAndWritesTheCookie()
        {
            var loopback = Connect();
            loopback.Answers["GetMatchingRegistrationRecord2"] = _ => "null";
            loopback.Answers["RegisterNewDocument4"] = _ => "{\"ProjectCookieGuid\":\"cookie-1\",\"ProjectName\":\"Tower\"}";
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
        public void ATransactionDeletedInAProjectConfigIsNotInterceptedAfterTheSave()
        {
            // The project configurations' OK puts its edited copies of the configs in the cache
            // before it sends them; the open project is checked against its config's transactions.
            ProjectConfig Config() => new ProjectConfig { ProjectConfigGuid = "config-1",
                ProjectSettingsDetail = new ProjectSettingsDetail(projectTransactions: new List<ProjectTransaction> { new ProjectTransaction("Load Family") }) };
            var project = new Soap.Models.ProjectInfo { ProjectCookieGuid = "cookie-1", ProjectConfigGuid = "config-1", ProjectConfig = Config() };
            SessionLightCacheSync.Instance.BasicCache = new BasicCacheData
            {
                ProjectConfigList = new List<ProjectConfig> { project.ProjectConfig }, OpenProjects = new List<Soap.Models.ProjectInfo> { project },
            };
            Assert.True(InterceptedTransactionHelper.IsTransactionOnInterceptList("Load Family", project));
            var edited = Config();
            edited.ProjectSettingsDetail.ProjectTransactions.Single().ChangeDeleteFlag();

            SessionLightCacheSync.Instance.BasicCache.Action_UpdateProjectConfigs(new[] { edited });

            Assert.False(InterceptedTransactionHelper.IsTransactionOnInterceptList("Load Family", project));
        }

        [Fact]
        public void ASavedWarningSettingWithoutPriorityShowsTheDefaultPriority()
        {
            // The warning tracking list binds each setting's PriorityType; a setting saved without
            // a priority reads as 0, the value Create gives.
            var setting = Newtonsoft.Json.JsonConvert.DeserializeObject<WarningTrackingSetting>("{\"Name\":\"Room not enclosed\",\"Mode\":2}");

            Assert.Equal((WarningPriorityType)0, setting.PriorityType);
        }

        [Fact]
        public async Task AProjectConfigIsFetchedWhenTheCompanyDataFailedToLoad()
        {
            var loopback = Connect();
            loopback.Answers["GetProjectConfigs2"] = _ => "{\"ProjectConfigGuid\":\"config-1\",\"ProjectSettingsDetail\":{}}";
            SessionLightCacheSync.Instance.BasicCache = null;

            var config = await SessionLightCache.Instance.GetProjectConfigAsync("config-1", true);

            Assert.Equal("config-1", config?.ProjectConfigGuid);
        }

        [Fact]
        public async Task OneTimePasswordComesFromTheBackEnd()
        {
            var loopback = Connect();
            loopback.Answers["CreateOTP"] = _ => "\"123456\"";

            Assert.Equal("123456", await MelreNixAppHelper.Instance.CreateOTPAsync());
        }
    }
}
