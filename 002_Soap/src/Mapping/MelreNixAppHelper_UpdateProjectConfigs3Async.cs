using Soap.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        /// <summary>
        /// Saves the changed, deleted and replaced project configurations; the selected one and the open projects' cookies
        /// go along so the server can answer for them.
        /// </summary>
        public Task<IList<AddOrUpdatedProjectConfigsDetail>> UpdateProjectConfigs3Async(IList<ProjectConfig> updatedProjectConfigs, IList<string> deletedProjectConfigGuids,
            IList<ProjectConfigReplacementInfo> deleteAndReplaceProjectConfigGuids, string selectedConfigGuid, string selectedConfigName, IList<string> openProjectCookies, string byWho) =>
            Instance.ApiClient.UpdateProjectConfigs3Async(CompanyId, new RequestOptionsUpdateProjectConfigs(dataAccessToken, updatedProjectConfigs, deletedProjectConfigGuids,
                deleteAndReplaceProjectConfigGuids, null, selectedConfigGuid, selectedConfigName, openProjectCookies, byWho));

        /// <summary>
        /// Copies the chosen settings of one project configuration to the others.
        /// </summary>
        public Task<int?> PropagateProjectConfigSettingsAsync(ProjectConfig sourceProjectConfig, IList<ProjectConfig> destinationProjectConfigs, PropagateSettingsOptions propagateSettingsOptions) =>
            Instance.ApiClient.PropagateProjectConfigSettingsAsync(CompanyId, new RequestOptionsPropagateProjectConfigSettings(dataAccessToken, destinationProjectConfigs, Username, sourceProjectConfig, propagateSettingsOptions));
    }
}
