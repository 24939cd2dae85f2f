using Soap.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        /// <summary>
        /// Saves the project feed tabs of the workspace; the server answers with the tabs as it holds them.
        /// </summary>
        public Task<IList<CustomTabSettings>> UpdateCustomTabsSettings(string workspaceGuid, List<CustomTabSettings> customTabSettings, bool tabRenamed, bool isPrivateTab) =>
            Instance.ApiClient.UpdateCustomTabsSettingsAsync(CompanyId, new RequestOptionCustomTabSetting(workspaceGuid, tabRenamed, isPrivateTab, customTabSettings));
    }
}
