using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Soap.License;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Xunit;

// Tests here share the start's static state (SoapApplication.LicenseInfo, the back-end helper, the session cache).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Soap.Tests
{
    // The start's licence (SoapApplication.LicenseInfo, internal, read here by reflection) as OnStartup and
    // ApplicationInitialized use it, the per-project admin rule, and the pause button's settings.
    public class StartTests
    {
        private static readonly PropertyInfo StartLicence = typeof(SoapApplication).GetProperty("LicenseInfo", BindingFlags.NonPublic | BindingFlags.Static);

        [Fact]
        public void TheStartHasALicenceThatRefusesAndGivesNoAdminRights()
        {
            var licence = (LicenseInfo)StartLicence.GetValue(null);
            Assert.NotNull(licence);

            var tokenExists = licence.AdminTokenExists();
            licence.Initialize(new ControlledApplication(new Application { VersionNumber = "2024" }), tokenExists);

            Assert.Equal("2024", licence.RevitVersion);
            Assert.Equal(typeof(LicenseInfo).Assembly.GetName().Version.ToString(), licence.AppVersion);
            Assert.False(licence.IsAuthorized);
            Assert.False(licence.IsAdminLogged || licence.IsProjectAdminLogged || licence.HasAdminPriviledges);
            Assert.False(new AvailableOnlyToAdmins().IsCommandAvailable(null, null));
        }

        [Fact]
        public void AProjectAdminAdministersOnlyTheProjectsListingThem()
        {
            var startLicence = StartLicence.GetValue(null);
            var cache = SessionLightCacheSync.Instance.BasicCache;
            try
            {
                var licence = new LicenseInfo { UserEmail = "pa@example.com" };
                StartLicence.SetValue(null, licence);
                SessionLightCacheSync.Instance.BasicCache = new BasicCacheData
                {
                    OpenProjects = new List<ProjectInfo>
                    {
                        new ProjectInfo { ProjectCookieGuid = "mine", ProjectAdminEmails = "x@example.com,pa@example.com" },
                        new ProjectInfo { ProjectCookieGuid = "other", ProjectAdminEmails = "x@example.com" },
                    }
                };

                licence.UpdateAdminFlags(false, true, false, false);
                Assert.True(RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject("mine"));
                Assert.False(RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject("other"));

                licence.UpdateAdminFlags(false, false, false, false);
                Assert.True(RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject("other"));
            }
            finally
            {
                StartLicence.SetValue(null, startLicence);
                SessionLightCacheSync.Instance.BasicCache = cache;
            }
        }

        [Fact]
        public void APauseWithoutAStoredModeIsMonitored()
        {
            Assert.Equal(InterventionModeType.Monitor, PostableCommandSettings.CreatePauseGuardianProtection(null, new CustomInteractionSettings()).ModeType);
            Assert.Equal(InterventionModeType.Monitor, PostableCommandSettings.CreatePauseGuardianProtection(null, CustomInteractionSettings.GetDefault()).ModeType);
        }
    }
}
