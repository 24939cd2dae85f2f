/*
 * Fetches the last-used version info for a batch of users in one project, in a single call to the
 * shared client.
 */
using Soap.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        public async Task<IList<MultipleProjectUserLastUsedVersion>> GetMultipleProjectsUserLastUsedVersionsInfoAsync(List<string> usernamesBatch, string projectCookieGuid)
        {
            // A null list gives null from `?.Any()` and an empty list gives false; neither equals
            // true, so both return null without a server call. Callers must handle a null result.
            if (usernamesBatch?.Any() != true) return null;

            RequestOptionProjectUsersLastUsedVersionInfo requestOption = new RequestOptionProjectUsersLastUsedVersionInfo()
            {
                UsernameList = usernamesBatch,
                ProjectGuid = projectCookieGuid,
            };

            return await Instance.ApiClient.GetMultipleProjectsUserLastUsedVersionsInfoAsync(CompanyId, requestOption).ConfigureAwait(false);
        }
    }
}
