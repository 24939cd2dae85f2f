/*
 * Gathers two things into one object: the workspace info fetched from the local Revit session
 * singleton, and the application's license info. The admin check that the invocation-context
 * decision methods read comes from that license info.
 */
using Soap.License;
using Soap.Models;
using Soap.Revit.Applications;

namespace Soap.NewDocLoader.Explorer
{
    public class GuardianContext
    {
        public WorkspaceInfo WorkspaceInfo { get; set; }
        public LicenseInfo LicenseInfo { get; set; }
        /// <summary>
        /// A missing license counts as no admin rights, so reading this with a null LicenseInfo
        /// returns false instead of throwing.
        /// </summary>
        public bool HasAdminPriviledges => LicenseInfo?.HasAdminPriviledges ?? false;

        public static GuardianContext Create()
        {
            var session = RevitSessionLocal.Instance;
            var workspaceInfo = session.FetchWorkspaceInfo();
            var licenseInfo = SoapApplication.LicenseInfo;

            var guardianContext = new GuardianContext
            {
                WorkspaceInfo = workspaceInfo,
                LicenseInfo = licenseInfo
            };

            return guardianContext;
        }

    }

}
