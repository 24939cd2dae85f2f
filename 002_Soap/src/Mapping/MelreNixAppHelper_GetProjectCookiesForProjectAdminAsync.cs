/*
 * Returns the project cookies the server lists for a project admin's email in the current company,
 * with no tracker or logging.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {

        public async Task<IList<string>> GetProjectCookiesForProjectAdminAsync(string projectAdminEmail)
        {
            return await Instance.ApiClient.GetProjectCookiesForProjectAdminAsync(CompanyId, projectAdminEmail).ConfigureAwait(false);
        }


    }
}
