/*
 * Fetches one page of project records from the server's search index. The caller's filter, search,
 * sort and paging values are packed into a single request and sent with a cancellation token and a
 * workspace GUID.
 */
using Soap.Models;
using Soap.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        public async Task<CustomPagedProjectsSearchResultProjectInfo> GetProjectRecordsPagedFromSearchIndexAsync(
            bool isForProjectTemplates,
            bool includeArchieved,
            string showOnlyProjectsRelatedToUserEmail,
            string searchText,
            string orderBy,
            bool isAscending,
            int skip,
            int pageSize,
            CancellationToken cancellationToken,
            string workspaceGuid = HelperConstants.CENTRAL_WORKSPACE_GUID)
        {
            // Skip and PageSize are taken as given. For example, to get the third page of 50
            // records, pass skip 100 and pageSize 50. The spelling IncludeArchieved must match the
            // request model's property name.
            RequestOptionsGetProjectRecords requestOption = new RequestOptionsGetProjectRecords()
            {
                IsForProjectTemplates = isForProjectTemplates,
                IncludeArchieved = includeArchieved,
                ShowOnlyProjectsRelatedToUserEmail = showOnlyProjectsRelatedToUserEmail,
                SearchText = searchText,
                OrderBy = orderBy,
                IsAscending = isAscending,
                Skip = skip,
                PageSize = pageSize
            };
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectRecordsPagedFromSearchIndexAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            // The token is passed to the client, so cancelling it ends the awaited call; the exit
            // log line is then not written.
            var result = await Instance.ApiClient.GetProjectRecordsPagedFromSearchIndexAsync(CompanyId, requestOption, workspaceGuid, cancellationToken).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectRecordsPagedFromSearchIndexAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }


    }
}
