using Soap.Models;
using Soap.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        /// <summary>
        /// One page of a project's activity feed, for the activity feed panel of Project Central.
        /// </summary>
        public async Task<PagedTokenResponseActivityFeed> GetActivityFeedPagedAsync(RequestOptionsGetActivityFeed requestOptions, CancellationToken cancellationToken = default)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetActivityFeedPagedAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            var page = await Instance.ApiClient.GetActivityFeedPagedAsync(CompanyId, requestOptions, cancellationToken).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetActivityFeedPagedAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            return page;
        }
    }
}
