/*
 * Loads a project configuration in one of two ways. The first fetches it by id, through either the
 * normal client or the client with the longer timeout. The second asks for an updated copy,
 * sending the current user and a modification timestamp. Each call is logged at entry and exit.
 */
using Soap.Models;
using Soap.Utils;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {


        public async Task<ProjectConfig> GetProjectConfigAsync(string projectConfigId, bool isAPICallWithExtendedTimeOut = false)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectConfigAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            ProjectConfig projectConfig = null;
            // With true, the call goes to ApiClientWithHigherTimeout; with the default false, it
            // goes to ApiClient. Both clients use the same endpoint and arguments, so only the
            // client and its timeout change.
            if (isAPICallWithExtendedTimeOut)
            {
                projectConfig = await Instance.ApiClientWithHigherTimeout.GetProjectConfigs2Async(CompanyId, projectConfigId).ConfigureAwait(false);
            }
            else
            {
                projectConfig = await Instance.ApiClient.GetProjectConfigs2Async(CompanyId, projectConfigId).ConfigureAwait(false);
            }

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectConfigAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return projectConfig;
        }


        public async Task<ProjectConfig> GetUpdatedProjectConfigAsync(string projectConfigGuid, DateTime? modifiedDateUtc)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetUpdatedProjectConfigAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            var reqOption = new RequestOptionsGetProjectConfig();
            reqOption.CompanyLicenseGuid = CompanyId;
            reqOption.ProjectConfigGuid = projectConfigGuid;
            // The current user is sent as ModifiedBy on every call, whatever the caller passes.
            reqOption.ModifiedBy = Username;
            // A null timestamp is passed through unchanged. How the server reads null is decided
            // by the server.
            reqOption.ModifiedDateUtc = modifiedDateUtc;
            var projectConfig = await Instance.ApiClient.GetUpdatedProjectConfigAsync(CompanyId, reqOption).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetUpdatedProjectConfigAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            return projectConfig;
        }


    }
}
