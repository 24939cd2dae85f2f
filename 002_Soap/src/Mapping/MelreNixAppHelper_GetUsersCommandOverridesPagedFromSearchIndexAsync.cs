/*
 * Fetches one page of user command overrides from the search index for a project. The filter,
 * search, sort and paging values go into one request, sent with a cancellation token.
 */
using Soap.Models;
using Soap.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        public async Task<CustomPagedUserSettingSearchResultUserCmdOverrideInfo> GetUsersCommandOverridesPagedFromSearchIndexAsync(
            string currentProjectGuid,
            string showOnlyForProjectAdmin,
            string searchText,
            string orderBy,
            bool isAscending,
            int skipCount,
            int pageSize,
            CancellationToken cancellationToken)
        {
            // Several names change here: showOnlyForProjectAdmin is sent as ProjectAdminEmail and
            // skipCount as Skip. Skip counts items, not pages; for example, page 2 with a page
            // size of 25 means skipCount 25.
            RequestOptionsGetUserCommandOverrides requestOption = new RequestOptionsGetUserCommandOverrides()
            {
                CurrentProjectGuid = currentProjectGuid,
                ProjectAdminEmail = showOnlyForProjectAdmin,
                SearchText = searchText,
                OrderBy = orderBy,
                IsAscending = isAscending,
                Skip = skipCount,
                PageSize = pageSize
            };
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetUsersCommandOverridesPagedFromSearchIndexAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            // Cancelling the token ends the awaited call with an exception, so the exit log line
            // is not written.
            var result = await Instance.ApiClient.GetUsersCommandOverridesPagedFromSearchIndexAsync(CompanyId, requestOption, cancellationToken).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetUsersCommandOverridesPagedFromSearchIndexAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }
    }
}
