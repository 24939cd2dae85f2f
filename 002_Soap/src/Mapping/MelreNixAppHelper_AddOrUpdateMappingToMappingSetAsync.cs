/*
 * Sends a mapping collection to a mapping set through the shared API client and returns the
 * server's mapping list. The request is tagged with the current user name, and entry and exit are
 * logged under one tracker entry.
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
        /// If no workspace GUID is passed, the central workspace constant is used, so callers only
        /// pass one to target another workspace.
        /// </summary>
        public async Task<IList<MappingInfo>> AddOrUpdateMappingToMappingSetAsync(int mapsetId, MappingCollection mappingCollection, string workspaceGuid = HelperConstants.CENTRAL_WORKSPACE_GUID)
        {
            try
            {
                var ot = OperationTracker.NewEntry();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - AddOrUpdateMappingToMappingSetAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

                var optionRequest = new RequestOptionsAddMappingForProject
                {
                    MappingCollection = mappingCollection,
                    UserName = Username
                };
                // Because ConfigureAwait(false) is used, the code after this await may run on a
                // thread-pool thread, so the thread id in the exit log can differ from the one in
                // the entry log.
                var returnObj = await Instance.ApiClient.AddOrUpdateMappingToMapsetAsync(CompanyId, workspaceGuid, mapsetId, optionRequest).ConfigureAwait(false);

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - AddOrUpdateMappingToMappingSetAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);
                return returnObj;
            }
            catch
            {
                // The bare throw rethrows the exception with its original stack. When the call
                // fails, the exit log line is never written.
                throw;
            }
        }



    }
}
