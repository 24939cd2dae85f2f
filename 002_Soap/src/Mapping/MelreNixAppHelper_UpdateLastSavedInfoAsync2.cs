/*
 * Reports a document save to the server under a project cookie. The document info, the Revit
 * version name and the current user are packed into one request, and the server's nullable integer
 * is returned.
 */
using Soap.Models;
using Soap.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper 
    {
        public async Task<int?> UpdateLastSavedInfoAsync2(string projectCookie, string revitVersionName, DocumentInformation docInfo) 
        {
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateLastSavedInfoAsync2 {Thread.CurrentThread.ManagedThreadId}", () => ot);
            // The caller passes the Revit version name as text, and Username is always filled in
            // from the helper.
            var optionsUpdateLasteSaved = new RequestOptionsUpdateLastSavedInfo()
            {
                DocInfo = docInfo,
                RevitVersion = revitVersionName,
                UserName = Username
            };
            var returnObj = await Instance.ApiClient.UpdateLastSavedInfo3Async(CompanyId, projectCookie, optionsUpdateLasteSaved).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateLastSavedInfoAsync2 {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return returnObj;
        }



    }
}
