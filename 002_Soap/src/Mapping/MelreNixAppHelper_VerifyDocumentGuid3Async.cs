/*
 * Asks the server to verify a document's information against a project cookie within a workspace
 * and returns the result. The request always carries the current user and a fixed version flag.
 */
using Soap.Models;
using Soap.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {


        public async Task<DocumentGuidVerificationResult> VerifyDocumentGuid3Async(string projectCookie, DocumentInformation docInfo, string workspaceGuid = HelperConstants.CENTRAL_WORKSPACE_GUID)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - VerifyDocumentGuid3Async {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var optionRequest = new RequestOptionsVerifyDocumentGuid
            {
                DocInfo = docInfo,
                UserName = Username,
                IsFromv335AndAbove = true
            };

            // The project cookie and workspace GUID are sent as separate arguments, next to the
            // request.
            var returnObj = await Instance.ApiClient.VerifyDocumentGuid3Async(CompanyId, projectCookie, workspaceGuid, optionRequest).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - VerifyDocumentGuid3Async {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return returnObj;
        }


    }
}
