using Soap.License;
using Soap.Utils;
using Xunit;

namespace Soap.Tests
{
    // The login window's steps (sign in, then validate) with the sign-in service out of reach: the licence stays closed
    // and admin flags left from before are dropped.
    public class LicenseInfoTests
    {
        [Fact]
        public void AFailedSignInLeavesTheLicenceUnauthorized()
        {
            var ot = OperationTracker.NewEntry();
            var licenseInfo = new LicenseInfo { CompanyId = "company-1" };
            licenseInfo.UpdateAdminFlags(false, false, true, true);

            var user = licenseInfo.BackendlessLogin(ot, "user@example.com", "secret");
            licenseInfo.InitAndValidate(ot, "user@example.com", user, "1.0", "2024", null);

            Assert.Null(user);
            Assert.False(licenseInfo.IsAuthorized);
            Assert.False(licenseInfo.IsInPeriod);
            Assert.False(licenseInfo.IsAdminLogged || licenseInfo.IsProjectAdminLogged || licenseInfo.HasAdminPriviledges || licenseInfo.AutoAddAsAdminToProjects);
        }
    }
}
