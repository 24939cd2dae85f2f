/*
 * Loads a project's settings by cookie through either the normal or the longer-timeout client,
 * then makes sure completion validators are set on the user interaction settings before returning
 * them.
 */
using Soap.Models;
using Soap.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {




        public async Task<ProjectSettings> GetProjectSettingAsync(string projectCookie, bool isAPICallWithExtendedTimeOut = false)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectSettingAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            ProjectSettings projectSettings = null;
            // With true, the call uses ApiClientWithHigherTimeout; with the default false, it uses
            // ApiClient.
            if (isAPICallWithExtendedTimeOut)
            {
                projectSettings = await Instance.ApiClientWithHigherTimeout.GetProjectSettings2Async(CompanyId, projectCookie).ConfigureAwait(false);
            }
            else
            {
                projectSettings = await Instance.ApiClient.GetProjectSettings2Async(CompanyId, projectCookie).ConfigureAwait(false);
            }

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectSettingAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            // This runs after the exit log. If the settings, their detail or their user
            // interaction settings are null, the chain stops and the object is returned as it is.
            projectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.EnsureCompletionValidators();

            return projectSettings;
        }


    }
}
