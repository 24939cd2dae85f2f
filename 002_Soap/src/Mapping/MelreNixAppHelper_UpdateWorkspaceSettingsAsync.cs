/*
 * Sends updated workspace information through the shared client and returns the server's nullable
 * integer, with entry and exit logs.
 */
using Autodesk.Revit.DB;
using Soap.Models;
using Soap.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {


        public async Task<int?> UpdateWorkspaceSettingsAsync(WorkspaceInfo workspaceInfo, string workspaceGuid = HelperConstants.CENTRAL_WORKSPACE_GUID)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateWorkspaceSettingsAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            // Only the company id and workspaceInfo are sent; the workspace is identified by
            // whatever workspaceInfo holds.
            var returnObj = await Instance.ApiClient.UpdateWorkspaceSettingsAsync(CompanyId, workspaceInfo).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateWorkspaceSettingsAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return returnObj;
        }

    }
}
