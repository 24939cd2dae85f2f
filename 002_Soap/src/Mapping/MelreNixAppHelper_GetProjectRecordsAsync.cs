/*
 * Saves a project's registration settings under the current user name, and fetches the company's
 * project records with filters for families and projects. Each call goes through the shared
 * client, with entry and exit logs under a fresh tracker.
 */
using Soap.Models;
using Soap.Utils;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        /// <summary>
        /// Although it has no Async suffix, this method is async and must be awaited.
        /// </summary>
        public async Task<ProjectFeedInfo> UpdateProjectRegistrationSettings(string projectGuid, RegistrationSettings registrationSetting)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateProjectRegistrationSettings {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var options = new RequestOptionRegistrationSetting()
            {
                UserName = Username,
                Setting = registrationSetting
            };

            var returnObj = await Instance.ApiClient.UpdateProjectRegistrationSettingsAsync(CompanyId, projectGuid, options).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateProjectRegistrationSettings {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return returnObj;
        }



        public async Task<IList<ProjectInfo>> GetProjectRecordsAsync(bool includeFamilies, bool includeProject)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectRecordsAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            // The two include flags come from the caller, but the fourth argument is always true,
            // so callers cannot change it.
            var returnObj = await Instance.ApiClient.GetProjectRecordsAsync(CompanyId, includeFamilies, includeProject, true).ConfigureAwait(false);
           
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectRecordsAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            return returnObj;
        }


   
    }
}
