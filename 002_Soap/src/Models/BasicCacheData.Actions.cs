using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Soap.Mapping;
using Soap.Revit.Applications;

namespace Soap.Models
{
    /// <summary>
    /// The edits an admin makes to a copy of the cached company data. Each Action_ method changes
    /// the copy and marks what it touched dirty, so Save sends only that.
    /// </summary>
    public partial class BasicCacheData
    {
        #region Workspace

        /// <summary>Fills what the primary workspace misses; a missing workspace is made when asked.</summary>
        public WorkspaceInfo GetWorkspaceDefaults(bool createIfMissing)
        {
            if (PrimaryWorkspace == null && createIfMissing)
                PrimaryWorkspace = new WorkspaceInfo();
            PrimaryWorkspace?.EnsureDefaults();
            return PrimaryWorkspace;
        }

        private CustomInteractionSettings EditWorkspaceInteractionSettings()
        {
            GetWorkspaceDefaults(true);
            PrimaryWorkspace.IsModelDirty = true;
            return PrimaryWorkspace.WorkspaceSettings.CustomInteractionSettings;
        }

        public void Action_Workspace_UpdateUpgradeProjectProtectionSettings(bool flag) =>
            EditWorkspaceInteractionSettings().EnableUpgradeRevitFileProtection = flag;

        public void Action_Workspace_UpdateOpenCentralFileProtectionSettings(bool flag) =>
            EditWorkspaceInteractionSettings().EnableOpenCentralFileProtection = flag;

        public void Action_Workspace_UpdateSaveOnEarlyVersionProtection(bool flag) =>
            EditWorkspaceInteractionSettings().EnableSaveOnEarlyVersionProtection = flag;

        public void Action_Workspace_UpdateFileOpeningProtectionFlag(bool flag) =>
            EditWorkspaceInteractionSettings().EnableFileOpeningProtection = flag;

        public void Action_Workspace_UpdatePauseGuardianProtectionFlag(bool flag) =>
            EditWorkspaceInteractionSettings().PauseGuardianProtection = flag;

        public void Action_Workspace_UpdateEnableProjectCentralAccessSettings(bool flag) =>
            EditWorkspaceInteractionSettings().EnableProjectCentralAccessSettings = flag;

        public void Action_Workspace_UpdateEnableMonitorAllCommandsForAdmin(bool flag) =>
            EditWorkspaceInteractionSettings().EnableMonitorAllCommandsForAdmin = flag;

        public void Action_Workspace_UpdateEnableMessagingForIndicidualUsersFlag(bool flag) =>
            EditWorkspaceInteractionSettings().EnableMessagingForIndividualUsers = flag;

        public void Action_Workspace_UpdateWorkspacePreference_ShowUpdateNotificationToAdminsOnly(bool? flag) =>
            GetWorkspaceDefaults(true).ChangeShowUpdateNotificationToAdminsOnly(flag);

        public void Action_Workspace_UpdateWorkspacePreference_ExternalDataAccessUserInfo(ExternalDataAccessUserInfo externalDataAccessUserInfo)
        {
            var workspace = GetWorkspaceDefaults(true);
            workspace.ExternalDataAccessUser = externalDataAccessUserInfo;
            workspace.IsModelDirty = true;
        }

        #endregion

        #region Mapsets

        public MappingSet Action_CreateNewMapset(string mapsetName)
        {
            var newMapset = MappingSet.Create(mapsetName);
            if (MappingSetList == null)
                MappingSetList = new List<MappingSet>();
            MappingSetList.Add(newMapset);
            return newMapset;
        }

        public void Action_RenameMapset(MappingSet mappingSet, string newName)
        {
            // the starter mapset (-1) is never renamed
            if (mappingSet is null || mappingSet.Id == -1)
                return;
            mappingSet.ChangeMapsetName(newName);
        }

        /// <summary>Flags the mapset deleted and clears it from the projects that use it.</summary>
        public void Action_DeleteMapset(MappingSet mappingSet)
        {
            if (mappingSet == null)
                return;
            mappingSet.ChangeDeleteFlag(true);
            foreach (var project in OpenProjects?.Where(x => x.MappingSet?.Id == mappingSet.Id).ToList() ?? new List<ProjectInfo>())
            {
                project.ChangeMapset(null);
            }
        }

        public void Action_AddNewMapping(MappingInfo mappingInfo, MappingSet mappingSet)
        {
            if (mappingSet == null || mappingInfo == null)
                return;
            if (mappingSet.Mappings == null)
                mappingSet.Mappings = new List<MappingInfo>();
            mappingSet.Mappings.Add(mappingInfo);
            // the new mapping alone would not make the mapset be picked up for saving
            mappingSet.IsModelDirty = true;
        }

        /// <summary>Flags the mapping deleted; it stays in its mapset's list so the deletion is sent.</summary>
        public void Action_DeleteMapping(MappingInfo mappingInfo)
        {
            mappingInfo?.SetIsDeleted(true);
        }

        public void Action_SetMappingConfigAdmins(MappingSet mappingSet, IList<ProjectAdministrator> mappingConfigAdmins)
        {
            mappingSet?.ChangeMappingConfigAdmins(mappingConfigAdmins, false);
        }

        public void Action_Project_UpdateMapset(ProjectInfo projectInfo, MappingSet mappingSet)
        {
            projectInfo?.ChangeMapset(mappingSet);
        }

        /// <summary>Loads the mapset's mappings from the back end into the cached mapset.</summary>
        public async Task<MappingSet> FetchMapsetDetails(int mapsetId)
        {
            var detailed = await MelreNixAppHelper.Instance.GetMapsetWithDetailsWithHistoryAsync(mapsetId).ConfigureAwait(false);
            if (detailed == null)
                return null;

            var cached = MappingSetList?.FirstOrDefault(x => x.Id == mapsetId);
            if (cached == null)
            {
                if (MappingSetList == null)
                    MappingSetList = new List<MappingSet>();
                MappingSetList.Add(detailed);
                return detailed;
            }
            cached.ChangeMappingList(detailed.Mappings?.ToList() ?? new List<MappingInfo>(), true);
            return cached;
        }

        #endregion

        #region Project configs

        public ProjectConfig Action_CreateNewProjectConfig(string name, bool isLocked, bool isDefault)
        {
            var projectConfig = new ProjectConfig
            {
                ProjectConfigGuid = Guid.NewGuid().ToString(),
                Name = name,
                IsLocked = isLocked,
                IsDefault = isDefault,
                IsDeleted = false,
                ModifiedBy = MelreNixAppHelper.Instance.Username,
                ModifiedDateUtc = DateTime.UtcNow,
                IsModelDirty = true,
            };
            if (ProjectConfigList == null)
                ProjectConfigList = new List<ProjectConfig>();
            ProjectConfigList.Add(projectConfig);
            return projectConfig;
        }

        /// <summary>
        /// Puts the configs about to be saved in the cache, replacing those with the same guid, and
        /// the open projects on them follow them; deleted configs leave the cache. Transactions
        /// marked deleted are stripped first, as the project settings' save strips them, so they
        /// are neither sent nor intercepted.
        /// </summary>
        public void Action_UpdateProjectConfigs(IEnumerable<ProjectConfig> projectConfigs)
        {
            if (projectConfigs == null)
                return;
            if (ProjectConfigList == null)
                ProjectConfigList = new List<ProjectConfig>();
            foreach (var projectConfig in projectConfigs.Where(x => x != null).ToList())
            {
                var detail = projectConfig.ProjectSettingsDetail;
                if (detail?.ProjectTransactions?.Any(x => x.IsDeleted) == true)
                {
                    var transactions = detail.ProjectTransactions.Where(x => !x.IsDeleted).ToList();
                    detail.SetProjectTransactions(transactions.Any() ? transactions : null);
                }
                var index = ProjectConfigList.FindIndex(x => string.Equals(x.ProjectConfigGuid, projectConfig.ProjectConfigGuid));
                if (projectConfig.IsDeleted == true)
                {
                    if (index >= 0)
                        ProjectConfigList.RemoveAt(index);
                    continue;
                }
                foreach (var project in OpenProjects?.Where(x => string.Equals(x.ProjectConfigGuid, projectConfig.ProjectConfigGuid)) ?? new List<ProjectInfo>())
                    project.ProjectConfig = projectConfig;
                if (index >= 0)
                    ProjectConfigList[index] = projectConfig;
                else
                    ProjectConfigList.Add(projectConfig);
            }
        }

        /// <summary>
        /// Takes in configs with their details: a cached config of the same guid takes their values
        /// in place, so holders of it see them; others are added.
        /// </summary>
        public void Action_AcquireProjectConfigsDetails(IEnumerable<ProjectConfig> projectConfigs)
        {
            if (projectConfigs == null)
                return;
            if (ProjectConfigList == null)
                ProjectConfigList = new List<ProjectConfig>();
            foreach (var projectConfig in projectConfigs.Where(x => x != null).ToList())
            {
                var cached = ProjectConfigList.FirstOrDefault(x => string.Equals(x.ProjectConfigGuid, projectConfig.ProjectConfigGuid));
                if (cached == null)
                    ProjectConfigList.Add(projectConfig);
                else if (!ReferenceEquals(cached, projectConfig))
                    cached.Acquire(projectConfig);
            }
        }

        /// <summary>
        /// Takes the saved modification stamps the back end returns into the cached configs, and
        /// into the config of the given project.
        /// </summary>
        public void Action_AcquireUpdatedProjectConfigsDetails(IEnumerable<AddOrUpdatedProjectConfigsDetail> details, string projectCookie = null)
        {
            if (details == null)
                return;
            var project = string.IsNullOrEmpty(projectCookie) ? null
                : OpenProjects?.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid, projectCookie));
            foreach (var detail in details.Where(x => x != null))
            {
                var configs = (ProjectConfigList ?? new List<ProjectConfig>()).Append(project?.ProjectConfig)
                    .Where(x => x != null && string.Equals(x.ProjectConfigGuid, detail.ProjectConfigGuid))
                    .Distinct();
                foreach (var projectConfig in configs)
                {
                    projectConfig.ModifiedBy = detail.ModifiedBy;
                    projectConfig.ModifiedDateUtc = detail.ModifiedDateUtc;
                    projectConfig.IsModelDirty = false;
                }
            }
        }

        public void Action_Project_UpdateProjectConfig(ProjectInfo projectInfo, ProjectConfig projectConfig)
        {
            if (projectInfo == null || projectConfig == null)
                return;
            projectInfo.ChangeProjectConfig(projectConfig);
            projectInfo.IsModelDirty = true;
        }

        /// <summary>The config with its details from the back end, with default details when it has none.</summary>
        public static async Task<ProjectConfig> FetchProjectConfigDetailsAndEnsureDefaults(string projectConfigGuid, bool isAPICallWithExtendedTimeOut = false)
        {
            var projectConfig = await MelreNixAppHelper.Instance.GetProjectConfigAsync(projectConfigGuid, isAPICallWithExtendedTimeOut).ConfigureAwait(false);
            if (projectConfig != null && projectConfig.ProjectSettingsDetail == null)
                projectConfig.ProjectSettingsDetail = ProjectSettingsDetail.GetDefault();
            return projectConfig;
        }

        /// <summary>The config as changed on the back end since the given time, taken into the cache.</summary>
        public async Task<ProjectConfig> FetchUpdatedProjectConfigDetails(string projectConfigGuid, DateTime? modifiedDateUtc)
        {
            var projectConfig = await MelreNixAppHelper.Instance.GetUpdatedProjectConfigAsync(projectConfigGuid, modifiedDateUtc).ConfigureAwait(false);
            if (projectConfig == null)
                return null;
            Action_AcquireProjectConfigsDetails(new List<ProjectConfig> { projectConfig });
            return ProjectConfigList.FirstOrDefault(x => string.Equals(x.ProjectConfigGuid, projectConfigGuid)) ?? projectConfig;
        }

        #endregion

        #region Projects and groups

        /// <summary>
        /// A new, not yet saved project for the document, with the default mapset and config; it
        /// is not put in the cache.
        /// </summary>
        public ProjectInfo Action_CreateNewProjectRegistration(Document document)
        {
            var documentInformation = DocumentInformation.Create(document);
            if (documentInformation == null)
                return null;
            var projectInfo = ProjectInfo.Create(documentInformation,
                MappingSetList?.FirstOrDefault(x => x.IsDefault == true),
                ProjectConfigList?.FirstOrDefault(x => x.IsDefault == true));
            projectInfo.IsModelDirty = true;
            return projectInfo;
        }

        public void AddOrReplace_ProjectInfo(ProjectInfo projectInfo)
        {
            if (projectInfo == null)
                return;
            if (OpenProjects == null)
                OpenProjects = new List<ProjectInfo>();
            var index = OpenProjects.FindIndex(x => string.Equals(x.ProjectCookieGuid, projectInfo.ProjectCookieGuid));
            if (index >= 0)
                OpenProjects[index] = projectInfo;
            else
                OpenProjects.Add(projectInfo);
        }

        public void Action_AddOrUpdateProjectGroup(ProjectGroupInfo groupInfo)
        {
            if (groupInfo == null)
                return;
            if (OpenProjectsGroup == null)
                OpenProjectsGroup = new List<ProjectGroupInfo>();
            var index = OpenProjectsGroup.FindIndex(x => string.Equals(x.GroupGuid, groupInfo.GroupGuid));
            if (index >= 0)
                OpenProjectsGroup[index] = groupInfo;
            else
                OpenProjectsGroup.Add(groupInfo);
        }

        /// <summary>Removes the group and its projects from the open lists.</summary>
        public void Action_DeleteGroupWithAllProject(ProjectGroupInfo groupInfo)
        {
            if (groupInfo == null)
                return;
            OpenProjectsGroup?.RemoveAll(x => string.Equals(x.GroupGuid, groupInfo.GroupGuid));
            OpenProjects?.RemoveAll(x => string.Equals(x.GroupInfo?.GroupGuid, groupInfo.GroupGuid));
        }

        /// <summary>Removes the closed project's group once no other open project is in it.</summary>
        public void Action_DeleteGroupBasedOnOpenProject(string projectGuid, ProjectGroupInfo groupInfo)
        {
            if (groupInfo == null)
                return;
            var groupStillOpen = OpenProjects?.Any(x => !string.Equals(x.ProjectCookieGuid, projectGuid)
                && string.Equals(x.GroupInfo?.GroupGuid, groupInfo.GroupGuid)) ?? false;
            if (!groupStillOpen)
                OpenProjectsGroup?.RemoveAll(x => string.Equals(x.GroupGuid, groupInfo.GroupGuid));
        }

        #endregion

        #region Save and acquire

        /// <summary>
        /// Sends the parts the flags ask for: the workspace (company), the new and edited mapsets,
        /// the new and edited projects, and the user's settings. Null when nothing of the company
        /// is to be sent. The cache holds no SAML data, so nothing is sent for it.
        /// </summary>
        public async Task<UpdateCompanySummary> Save(bool saveCompany = false, bool saveMapsets = false, bool saveProjects = false,
            List<MappingConfigReplacementInfo> deleteAndReplaceMappingSetIdList = null, bool saveUser = false, bool saveSamlBlob = false)
        {
            if (saveUser && UserSettings != null)
                await MelreNixAppHelper.Instance.AddUpdateOrRemoveUserSnoozeSettingInfoAsync(UserSettings).ConfigureAwait(false);

            var configContainer = new CompanyConfigContainer();
            if (saveCompany)
                configContainer.WorkspaceInfo = PrimaryWorkspace;
            if (saveMapsets)
            {
                // unsaved (Id 0 or below) or edited; -1 is the starter mapset
                configContainer.MapsetList = MappingSetList?.Where(x => (x.Id <= 0 || x.IsModelDirty) && x.Id != -1).ToList();
            }
            if (saveProjects)
                configContainer.ProjectLookupList = OpenProjects?.Where(x => x.ProjectMappingSetLookupId <= 0 || x.IsModelDirty).ToList();

            var licenseInfo = SoapApplication.LicenseInfo;
            if (licenseInfo?.HasAdminPriviledges == true && licenseInfo?.AutoAddAsAdminToProjects == true)
                configContainer.ActiveAdminEmailAddress = licenseInfo.UserEmail;

            if ((configContainer.MapsetList?.Count ?? 0) == 0 && (configContainer.ProjectLookupList?.Count ?? 0) == 0
                && configContainer.WorkspaceInfo == null && (deleteAndReplaceMappingSetIdList?.Count ?? 0) == 0)
            {
                return null;
            }

            return await MelreNixAppHelper.Instance.UpdateCompanyConfig5Async(configContainer,
                deleteAndReplaceMappingSetIdList ?? new List<MappingConfigReplacementInfo>(),
                PrimaryWorkspace?.WorkspaceGuid ?? "-").ConfigureAwait(false);
        }

        /// <summary>
        /// Takes the saved copy's parts the flags ask for into this cache: the workspace, the
        /// mapsets, and the projects (existing ones only when asked, new ones always). What is
        /// taken in counts as saved.
        /// </summary>
        public void AcquireBasicDataOnSave(BasicCacheData updatedCopy, bool acquireWorkspace, bool acquireMapsets, bool acquireProjects,
            UpdateCompanySummary summary, bool acquireProjectInformationForExistingProjects = false, bool forRefreshCache = false)
        {
            if (updatedCopy == null || ReferenceEquals(updatedCopy, this))
                return;

            if (acquireWorkspace && updatedCopy.PrimaryWorkspace != null)
            {
                PrimaryWorkspace = updatedCopy.PrimaryWorkspace;
                PrimaryWorkspace.IsModelDirty = false;
            }

            if (acquireMapsets && updatedCopy.MappingSetList != null)
            {
                // deleted mapsets leave the cache; the others replace the cached ones of their Id
                MappingSetList = updatedCopy.MappingSetList.Where(x => x.IsDeleted != true).ToList();
                MappingSetList.ForEach(x => x.IsModelDirty = false);
            }

            if (acquireProjects && updatedCopy.OpenProjects != null)
            {
                foreach (var project in updatedCopy.OpenProjects)
                {
                    var exists = OpenProjects?.Any(x => string.Equals(x.ProjectCookieGuid, project.ProjectCookieGuid)) ?? false;
                    if (!exists || acquireProjectInformationForExistingProjects || forRefreshCache)
                    {
                        project.IsModelDirty = false;
                        AddOrReplace_ProjectInfo(project);
                    }
                }
            }
        }

        #endregion
    }
}
