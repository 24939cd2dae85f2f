using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Soap.License;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Xunit;

namespace Soap.Tests
{
    // A project admin's rights with no project or a failing basic-data load (the start's ribbon refresh and the
    // pause click ask them), and the licence fields Validate reads from the licence service's answer.
    public class AdminRightsAndLicenceAnswerTests
    {
        private static readonly PropertyInfo StartLicence = typeof(SoapApplication).GetProperty("LicenseInfo", BindingFlags.NonPublic | BindingFlags.Static);

        [Fact]
        public void AProjectAdminHasNoRightsWithoutAProjectNorWhenTheLoadFails()
        {
            var startLicence = StartLicence.GetValue(null);
            var sync = SessionLightCacheSync.Instance;
            var (task, cache) = (sync.BasicDataLoadingTask, sync.BasicCache);
            try
            {
                var licence = new LicenseInfo { UserEmail = "pa@example.com" };
                licence.UpdateAdminFlags(false, true, false, false);
                StartLicence.SetValue(null, licence);
                var load = new TaskCompletionSource<bool>();
                (sync.BasicDataLoadingTask, sync.BasicCache) = (load.Task, null);
                _ = Task.Delay(2000).ContinueWith(_ => load.SetException(new InvalidOperationException("no back end")));

                Assert.False(RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(""));
                Assert.False(load.Task.IsCompleted); // answered without waiting for the load
                Assert.False(RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject("mine"));
            }
            finally
            {
                StartLicence.SetValue(null, startLicence);
                (sync.BasicDataLoadingTask, sync.BasicCache) = (task, cache);
            }
        }

        [Fact]
        public void TheLicenceTakesCompanyPrivilegeAndAdminLicencesFromTheAnswerAndFetchesTheAdmins()
        {
            var licence = new LicenseInfo { CompanyId = "company-1" };
            var answer = new Dictionary<string, object>
            {
                ["isInPeriod"] = true, ["isAuthorized"] = true, ["isProjectAdmin"] = true,
                ["companyName"] = "Acme", ["privilege"] = "ProjectAdmin", ["totalAdminLicenses"] = 3L,
            };
            typeof(LicenseInfo).GetMethod("TakeAnswer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(licence, new object[] { answer });

            Assert.True(licence.IsAuthorized && licence.IsProjectAdminLogged);
            Assert.Equal(("Acme", "ProjectAdmin", 3), (licence.CompanyName, licence.Privilege, licence.TotalAdminLicenses));
            Assert.NotNull(licence.BackendlessAdminsInfoList);
        }
    }
}
