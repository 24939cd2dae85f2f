using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;
using System.Linq;
using System.Threading.Tasks;
using Soap.Mapping;
using Soap.SessionCaching;
using Soap.Utils;

namespace Soap.Models
{
    [Serializable]
    public class ProjectSettings : NotifyPropertyBase
    {
        /// <summary>A copy made by a JSON round trip.</summary>
        public ProjectSettings DeepClone() => SoapCommonUtils.DeepClone(this);

        [JsonIgnore]
        public WorkspaceSyncSettings SyncSettings => ProjectSettingsDetail?.SyncSettings;

        [JsonIgnore]
        public UserInteractionSettings UserInteractionSettings => ProjectSettingsDetail?.UserInteractionSettings;

        [JsonIgnore]
        public IList<ProjectTransaction> ProjectTransactions => ProjectSettingsDetail?.ProjectTransactions;

        [JsonProperty(PropertyName = "Administrators")]
        public IList<ProjectAdministrator> Administrators { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "EntityDBOwnerCompanyId")]
        public int? EntityDBOwnerCompanyId { get; set; }

        [JsonProperty(PropertyName = "ProjectAdminInfoListForAddedOrRemovedSendEmail")]
        public List<Soap.CompanySettings.AdminInfo> ProjectAdminInfoListForAddedOrRemovedSendEmail { get; set; }

        [JsonProperty(PropertyName = "ProjectCookieGuid")]
        public string ProjectCookieGuid { get; set; }

        [JsonProperty(PropertyName = "ProjectSettingsDetail")]
        public ProjectSettingsDetail ProjectSettingsDetail { get; set; }
    
        /// <summary>Gives the project its own settings detail, with these settings as its parent.</summary>
        public void SetProjectSettingsDetail(ProjectSettingsDetailLocal projectSettingsDetail)
        {
            ProjectSettingsDetail = ProjectSettingsDetailLocal.Convert(projectSettingsDetail);
            ProjectSettingsDetail?.SetParentProjectSettings(this);
            RefreshProperty(nameof(ProjectSettingsDetail));
        }

        /// <summary>Drops the project's own detail, so the config's detail applies.</summary>
        public void UnsetProjectSettingsDetail()
        {
            ProjectSettingsDetail = null;
            RefreshProperty(nameof(ProjectSettingsDetail));
        }

        /// <summary>
        /// Adds the administrator when not listed (matched by email, ignoring case); unless
        /// skipRequestToServer, the server is told too and its settings are taken.
        /// </summary>
        public async Task EnsureAdminInProjectSettingsAsync(ProjectAdministrator admin, bool skipRequestToServer)
        {
            if (admin == null || Administrators?.Any(x => string.Equals(x?.Email, admin.Email, StringComparison.OrdinalIgnoreCase)) == true)
                return;
            if (Administrators == null)
                Administrators = new List<ProjectAdministrator>();
            Administrators.Add(admin);
            if (skipRequestToServer)
                return;
            var result = await MelreNixAppHelper.Instance.AddSingleAdminToProjectAsync(new RequestOptionsAddSingleAdminToProject
            {
                Admin = admin,
                ProjectGuid = ProjectCookieGuid,
                IncludeSharedParameterTransitiveMappings = true,
                IsVersion3O3OrLater = true
            }).ConfigureAwait(false);
            if (result?.Administrators != null)
                Administrators = result.Administrators;
        }

        /// <summary>Fetches the project's settings and sets them on it; adds admin when given.</summary>
        public static async Task Perform_GetProjectSettingsAsync(ProjectInfo projectInfo, ProjectAdministrator admin = null, bool isAPICallWithExtendedTimeOut = false, OperationTracker ot = null)
        {
            if (string.IsNullOrEmpty(projectInfo?.ProjectCookieGuid))
                return;
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Perform_GetProjectSettingsAsync {projectInfo.ProjectCookieGuid}", () => ot);
            var projectSettings = await MelreNixAppHelper.Instance.GetProjectSettingAsync(projectInfo.ProjectCookieGuid, isAPICallWithExtendedTimeOut).ConfigureAwait(false);
            if (projectSettings == null)
                return;
            projectInfo.ProjectSettings = projectSettings;
            if (admin != null)
                await projectSettings.EnsureAdminInProjectSettingsAsync(admin, false).ConfigureAwait(false);
        }

        public static void Perform_GetProjectSettings(ProjectInfo projectInfo)
        {
            Perform_GetProjectSettingsAsync(projectInfo).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>Fetches the project's config (from the cache when it holds it) and sets it on the project.</summary>
        public static async Task Perform_GetProjectConfigAsync(ProjectInfo projectInfo, bool ensureDetails, bool isAPICallWithExtendedTimeOut = false, OperationTracker ot = null)
        {
            if (string.IsNullOrEmpty(projectInfo?.ProjectConfigGuid))
                return;
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Perform_GetProjectConfigAsync {projectInfo.ProjectConfigGuid}", () => ot);
            var projectConfig = await SessionLightCache.Instance.GetProjectConfigAsync(projectInfo.ProjectConfigGuid, ensureDetails, isAPICallWithExtendedTimeOut).ConfigureAwait(false);
            if (projectConfig != null)
                projectInfo.ProjectConfig = projectConfig;
        }

        public static void Perform_GetProjectConfig(ProjectInfo projectInfo, bool ensureDetails)
        {
            Perform_GetProjectConfigAsync(projectInfo, ensureDetails).ConfigureAwait(false).GetAwaiter().GetResult();
        }
}
}
