/*
 * Registers a new document under a project cookie. When the current user is an admin and the
 * license enables auto-adding admins to projects, the user's email is first written into the
 * caller's request.
 */
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {


        public async Task<ProjectInfo> RegisterNewDocumentAsync(string newProjectCookie, RequestOptionsRegisterNewDocumentV2 options, bool explicitRegistration = false)
        {
            var ot = OperationTracker.NewEntry();

            if (IsAdminUser)
            {
                // A null LicenseInfo gives null, and null == true is false, so nothing is added
                // when there is no license info.
                var isEnabledInLicensingConfig = SoapApplication.LicenseInfo?.AutoAddAsAdminToProjects == true;

                if (isEnabledInLicensingConfig)
                {
                    // This changes the caller's options object directly, so the email stays in it
                    // after the call. Options must not be null on this path.
                    options.ActiveAdminEmailAddress = UserEmail;
                }
            }

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - RegisterNewDocumentAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var returnObj = await Instance.ApiClient.RegisterNewDocument4Async(CompanyId, newProjectCookie, options).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - RegisterNewDocumentAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return returnObj;
        }


    }
}
