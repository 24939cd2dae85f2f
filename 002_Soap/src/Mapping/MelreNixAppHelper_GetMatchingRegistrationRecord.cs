/*
 * Wraps two server calls, each tagged with the current user and company. A synchronous lookup of
 * the registration record that matches a document's information, and an async request that returns
 * the cloud project after auto-grouping. Each call logs entry and exit under an operation tracker.
 */
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        public MatchingRegistrationResult GetMatchingRegistrationRecord(DocumentInformation docInfo)
        {
            var ot = OperationTracker.NewEntry();

            var request = new RequestOptionsVerifyDocumentGuid(Username, docInfo, true);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetMatchingRegistrationRecord2 {Thread.CurrentThread.ManagedThreadId}", () => ot);
            // This call blocks the calling thread until the client returns, unlike the awaited
            // calls elsewhere in this class.
            var result = Instance.ApiClient.GetMatchingRegistrationRecord2(CompanyId, request);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetMatchingRegGetMatchingRegistrationRecord2istrationRecord2Async {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }


        public async Task<ProjectInfo> EnsureAutoGroupingForCloudProjectAsync(ProjectInfo projectInfo, OperationTracker ot)
        {
            // Callers may pass null here; a fresh tracker is then created. Passing an existing
            // tracker groups these log lines with the caller's operation.
            ot = ot ?? OperationTracker.NewEntry();

            var requestOption = new RequestOptionsAutoGroupCloudProject
            {
                UserName = Username,
                CompanyLicenseGuid = CompanyId,
                ProjectInfo = projectInfo
            };

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - EnsureAutoGroupingForCloudProjectAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var resultProjectInfo = await Instance.ApiClient.EnsureAutoGroupingForCloudProjectAsync(CompanyId, requestOption).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - EnsureAutoGroupingForCloudProjectAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return resultProjectInfo;
        }



    }
}
