namespace Soap.SessionCaching
{
    using Soap.Mapping;
    using Soap.Models;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Facade over SessionLightCacheSync. Most lookups read its BasicCache and return null when the
    /// cache or a list in it is null.
    /// </summary>
    public class SessionLightCache
    {
        private static SessionLightCache _instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static SessionLightCache Instance
        {
            get
            {
                // Lazy creation with no lock, so two threads reaching this at once could each
                // build an instance.
                if (_instance == null)
                {
                    _instance = new SessionLightCache();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public static void Reset()
        {
            // Only the sync cache is reset here; the _instance of this facade is kept.
            SessionLightCacheSync.Reset();
        }

        /// <summary>
        /// Inits the basic cache loading.
        /// </summary>
        public void InitBasicCacheLoading()
        {
            SessionLightCacheSync.Instance.InitLoading();
        }

        /// <summary>
        /// Clones the basic data.
        /// </summary>
        /// <returns>Soap.Models.BasicCacheData.</returns>
        public BasicCacheData CloneBasicData()
        {
            return SessionLightCacheSync.Instance.CloneBasicData();
        }

        /// <summary>
        /// Acquires the basic settings only proper atomic change should be sent
        /// </summary>
        /// <param name="newCopy">The updated copy of the CachedData.</param>
        /// <param name="acquireWorkspace">if set to <c>true</c> [acquire workspace].</param>
        /// <param name="acquireMapsets">if set to <c>true</c> [acquire mapsets].</param>
        /// <param name="acquireProjects">if set to <c>true</c> [acquire registered projects].</param>
        public void AcquireBasicDataOnRefresh(BasicCacheData newCopy, bool acquireWorkspace, bool acquireMapsets, bool acquireProjects)
        {
            // Refresh passes no update summary, asks for project information on existing projects,
            // and leaves forRefreshCache false.
            AcquireBasicDataOnSave(newCopy, acquireWorkspace, acquireMapsets, acquireProjects, null, true, false);
        }

        /// <summary>
        /// Acquires the basic settings only proper atomic change should be sent
        /// </summary>
        /// <param name="updatedCopy">The updated copy of the CachedData.</param>
        /// <param name="acquireWorkspace">if set to <c>true</c> [acquire workspace].</param>
        /// <param name="acquireMapsets">if set to <c>true</c> [acquire mapsets].</param>
        /// <param name="acquireProjects">if set to <c>true</c> [acquire registered projects].</param>
        /// <param name="acquireProjectInformationForExistingProjects">if set to <c>true</c> [acquire project information for existing projects].</param>
        public void AcquireBasicDataOnSave(BasicCacheData updatedCopy, bool acquireWorkspace, bool acquireMapsets, bool acquireProjects, UpdateCompanySummary updateSummary, bool acquireProjectInformationForExistingProjects = false, bool forRefreshCache = false, bool silentMode = false)
        {
            SessionLightCacheSync.Instance?.AcquireBasicDataOnSave(updatedCopy, acquireWorkspace, acquireMapsets, acquireProjects, updateSummary, acquireProjectInformationForExistingProjects, forRefreshCache);
        }

        /// <summary>
        /// Clears the mapset if not used by any registered projects and not a default mapset.
        /// </summary>
        public void ClearMapsetIfNotUsedByProjectsAndNotADefault()
        {
            SessionLightCacheSync.Instance?.ClearMapsetIfNotUsedByProjectsAndNotADefault();
        }

        /// <summary>
        /// Gets the workspace information.
        /// </summary>
        /// <returns>Soap.Models.WorkspaceInfo.</returns>
        public WorkspaceInfo GetWorkspaceInfo()
        {
            return SessionLightCacheSync.Instance?.BasicCache?.PrimaryWorkspace;
        }

        /// <summary>
        /// Gets the open project groupinfo.
        /// </summary>
        /// <param name="groupGuid">The group unique identifier.</param>
        /// <returns>Soap.Models.ProjectGroupInfo.</returns>
        public ProjectGroupInfo GetOpenProjectGroupinfo(string groupGuid)
        {
            // Exact, case-sensitive match on GroupGuid; the first match wins when duplicates
            // exist.
            return SessionLightCacheSync.Instance.BasicCache?.OpenProjectsGroup?.Where(x => string.Equals(x.GroupGuid, groupGuid))?.FirstOrDefault();
        }

        /// <summary>
        /// Gets the open projects group information.
        /// </summary>
        /// <returns>List&lt;ProjectGroupInfo&gt;.</returns>
        public List<ProjectGroupInfo> GetOpenProjectGroupsInfo()
        {
            return SessionLightCacheSync.Instance.BasicCache?.OpenProjectsGroup;
        }

        /// <summary>
        /// Gets the project information if open in current document
        /// call after checking registration
        /// </summary>
        /// <param name="projectCookie">The project cookie.</param>
        /// <returns>Soap.Models.ProjectInfo.</returns>
        public ProjectInfo GetProjectInfoIfOpen(string projectCookie)
        {
            // Blocks until basic data has loaded, so the lookup does not miss a project that is
            // still arriving.
            AwaitBasicData();
            return SessionLightCacheSync.Instance.BasicCache?.OpenProjects?.FirstOrDefault(x => string.Equals(x.ProjectCookieGuid, projectCookie));
        }

        /// <summary>
        /// Gets the project information.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>Soap.Models.ProjectInfo.</returns>
        public ProjectInfo GetProjectInfo(Autodesk.Revit.DB.Document document, bool addToOpenProjects, string caller)
        {
            // Documents without a cookie return null without touching the cache.
            var projectCookie = MappingHelper.GetSoapDocumentCookie(document);
            if (!string.IsNullOrEmpty(projectCookie))
            {
                // The caller name is prefixed so the fetch can report the call chain.
                return GetProjectInfo(projectCookie, addToOpenProjects, $"GetProjectInfo -> {caller}");
            }
            return null;
        }

        /// <summary>
        /// Gets the project information.
        /// Won't fail if called from project closed document handler and it is not in cache.
        /// </summary>
        /// <param name="projectCookie">The project cookie.</param>
        /// <param name="addToOpenProjects">if set to <c>true</c> [add to open projects].</param>
        /// <param name="callerName">method that is calling this</param>
        /// <returns>Soap.Models.ProjectInfo.</returns>
        public ProjectInfo GetProjectInfo(string projectCookie, bool addToOpenProjects = true, string callerName = null)
        {
            // Blocks the calling thread on the async lookup. ConfigureAwait(false) inside keeps
            // continuations off the calling context.
            return GetProjectInfoAsync(projectCookie, addToOpenProjects, callerName).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets the project information asynchronous.
        /// Won't fail if called from project closed document handler and it is not in cache.
        /// </summary>
        /// <param name="projectCookie">The project cookie.</param>
        /// <param name="addToOpenProjects">if set to <c>true</c> [add to open projects].</param>
        /// <param name="callerMethod">The caller method.</param>
        /// <returns>Task&lt;Soap.Models.ProjectInfo&gt;.</returns>
        public async Task<ProjectInfo> GetProjectInfoAsync(string projectCookie, bool addToOpenProjects, string callerMethod)
        {
            ProjectInfo projectInfo = null;
            try
            {
                ProjectInfo matchingProject = null;
                // The cache is tried first; the fetch runs only when the cookie is not among the
                // open projects.
                matchingProject = SessionLightCacheSync.Instance.BasicCache?.OpenProjects?.FirstOrDefault(x => x.ProjectCookieGuid == projectCookie);

                if (matchingProject != null)
                {
                    projectInfo = matchingProject;
                }
                else
                {
                    projectInfo = await SessionLightCacheSync.Instance.FetchOpenedProjectAsync(projectCookie, addToOpenProjects, callerMethod).ConfigureAwait(false);

                }

            }
            catch
            {
            }
            return projectInfo;
        }

        /// <summary>
        /// Gets the open project information list.
        /// </summary>
        /// <returns>List&lt;Soap.Models.ProjectInfo&gt;.</returns>
        public List<ProjectInfo> GetOpenProjectInfoList()
        {
            return SessionLightCacheSync.Instance.BasicCache?.OpenProjects?.ToList();
        }

        /// <summary>
        /// Gets the opened and active projects.
        /// </summary>
        /// <returns>IEnumerable&lt;ProjectInfo&gt;.</returns>
        public IEnumerable<ProjectInfo> GetOpenedAndActiveProjects()
        {
            var openedProjects = GetOpenProjectInfoList();
            // Projects with IsActive null are left out along with inactive ones.
            return openedProjects?.Where(x => x.IsActive.HasValue && x.IsActive.Value);
        }

        /// <summary>
        /// Gets the default project configuration or first project configuration.
        /// </summary>
        /// <returns>Soap.Models.ProjectConfig.</returns>
        public ProjectConfig GetDefaultOrFirstProjectConfig()
        {
            // ProjectConfigList is used without a null check here, so a cache with a null list
            // throws instead of returning null.
            var projConfig = SessionLightCacheSync.Instance.BasicCache?.ProjectConfigList.FirstOrDefault(x => x.IsDefault.GetValueOrDefault(false));

            if (projConfig == null)
            {
                // Falls back to the first config when none is flagged as default; null when the
                // list is empty.
                projConfig = SessionLightCacheSync.Instance.BasicCache?.ProjectConfigList?.FirstOrDefault();
            }
            return projConfig;
        }

        /// <summary>
        /// Gets the default or first mapping configuration.
        /// </summary>
        /// <returns>Soap.Models.MappingSet.</returns>
        public MappingSet GetDefaultOrFirstMappingConfig()
        {
            // Unlike the project config lookup, there is no fallback to the first mapping set;
            // null is returned when none is flagged as default.
            var mapConfig = SessionLightCacheSync.Instance.BasicCache?.MappingSetList.FirstOrDefault(x => x.IsDefault.GetValueOrDefault(false));

            if (mapConfig == null)
            {
                mapConfig = null;
            }
            return mapConfig;
        }

        /// <summary>
        /// Gets the project configuration by GUID.
        /// </summary>
        /// <param name="projectConfigGuid">The project configuration unique identifier.</param>
        /// <returns>Soap.Models.ProjectConfig.</returns>
        public ProjectConfig GetProjectConfigByGuid(string projectConfigGuid)
        {
            return SessionLightCacheSync.Instance.BasicCache?.ProjectConfigList.FirstOrDefault(x => string.Equals(x.ProjectConfigGuid, projectConfigGuid));
        }

        /// <summary>
        /// Gets the mapping configuration by unique identifier.
        /// </summary>
        /// <param name="mapsetId">The map unique identifier.</param>
        /// <returns>Soap.Models.MappingSet.</returns>
        public MappingSet GetMappingConfigById(int mapsetId)
        {
            // Mapping sets with no Id never match.
            return SessionLightCacheSync.Instance.BasicCache?.MappingSetList.FirstOrDefault(x => x.Id.HasValue && x.Id.Value == mapsetId);
        }

        /// <summary>
        /// Gets all project configuration.
        /// </summary>
        /// <returns>List&lt;Soap.Models.ProjectConfig&gt;.</returns>
        public List<ProjectConfig> GetAllProjectConfig()
        {
            var projConfigList = SessionLightCacheSync.Instance.BasicCache?.ProjectConfigList;
            // Returns a copy, so callers can change the list without altering the cache.
            return projConfigList?.ToList();
        }

        /// <summary>
        /// Gets the project configuration asynchronous optimized.
        /// Tries to find in the Basic Cache else attempts API.
        /// </summary>
        /// <param name="projectConfigGuid">The project configuration.</param>
        /// <returns>Task&lt;Soap.Models.ProjectConfig&gt;.</returns>
        public async Task<ProjectConfig> GetProjectConfigAsync(string projectConfigGuid, bool ensureDetails, bool isAPICallWithExtendedTimeOut = false)
        {
            if (!string.IsNullOrEmpty(projectConfigGuid))
            {
                ProjectConfig matchingProjConfig;

                matchingProjConfig = SessionLightCacheSync.Instance.BasicCache?.ProjectConfigList?.FirstOrDefault(x => x.ProjectConfigGuid == projectConfigGuid);

                // A cached config is enough unless details are required and it lacks project
                // settings details.
                if (matchingProjConfig != null &&
                    ((!ensureDetails) || (matchingProjConfig.HasProjectSettingsDetail)
                ))
                {
                    return matchingProjConfig;
                }

                // A missing or incomplete config is fetched from the sync cache, which may call
                // the API.
                return await SessionLightCacheSync.Instance.FetchProjectConfigAsync(projectConfigGuid, isAPICallWithExtendedTimeOut).ConfigureAwait(false);
            }
            return null;
        }


        /// <summary>
        /// Ensure the project configuration is effectively registered to the project.
        /// </summary>
        /// <param name="projectConfigGuid">The project configuration.</param>
        /// <returns>Task&lt;Soap.Models.ProjectConfig&gt;.</returns>
        public async Task<ProjectConfig> EnsureProjectConfigAsync(string projectConfigGuid)
        {
            if (!string.IsNullOrEmpty(projectConfigGuid))
            {
                ProjectConfig matchingProjConfig;

                matchingProjConfig = SessionLightCacheSync.Instance.BasicCache?.ProjectConfigList?.FirstOrDefault(x => x.ProjectConfigGuid == projectConfigGuid);

                // Only a cached config that already has project settings details skips the fetch.
                if (matchingProjConfig?.HasProjectSettingsDetail == true)
                {
                    return matchingProjConfig;
                }

                return await SessionLightCacheSync.Instance.FetchProjectConfigAsync(projectConfigGuid, false).ConfigureAwait(false);
            }
            return null;
        }

        /// <summary>
        /// Gets mapset  .
        /// </summary>
        /// <param name="mapsetId">The mapset identifier.</param>
        /// <returns>Soap.Models.MappingSet.</returns>
        public MappingSet GetMapset(int mapsetId, bool ensureMappings)
        {
            return GetMapsetAsync(mapsetId, ensureMappings).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets the mapset list.
        /// </summary>
        /// <returns>Soap.Models.MappingSet.</returns>
        public IEnumerable<MappingSet> GetMapsetList()
        {
            return GetMapsetListAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Gets the mapset list.
        /// </summary>
        /// <returns>Task&lt;Soap.Models.MappingSet&gt;.</returns>
        public async Task<IEnumerable<MappingSet>> GetMapsetListAsync()
        {
            // Blocks for basic data before awaiting the list, so this async method can still block
            // its caller.
            SessionLightCacheSync.Instance.AwaitBasicData();
            return await SessionLightCacheSync.Instance.GetMapsetListAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Sets the mapset for already registered project
        /// </summary>
        /// <param name="projectGuid">The project unique identifier.</param>
        /// <param name="mappingSet">The mapping set.</param>
        public void setMapSet(string projectGuid, MappingSet mappingSet)
        {
            // The mapping set is changed on the cached project object itself. Unknown cookies are
            // ignored.
            var matchingProject = SessionLightCacheSync.Instance.BasicCache?.OpenProjects?.FirstOrDefault(x => x.ProjectCookieGuid == projectGuid);
            if (matchingProject != null)
            {
                matchingProject.MappingSet = mappingSet;
            }
        }

        /// <summary>
        /// Wait for Basic Data to arrive into cache.
        /// Use with caution. Blocking Method.
        /// </summary>
        public void AwaitBasicData()
        {
            SessionLightCacheSync.Instance.AwaitBasicData();
        }

        /// <summary>
        /// Gets the mapset asynchronous.
        /// </summary>
        /// <param name="mapsetId">The mapset identifier.</param>
        /// <returns>Task&lt;Soap.Models.MappingSet&gt;.</returns>
        public async Task<MappingSet> GetMapsetAsync(int mapsetId, bool ensureMappings)
        {
            return await SessionLightCacheSync.Instance.GetMapsetAsync(mapsetId, ensureMappings, false, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Determines whether project registration is inactive.
        /// </summary>
        /// <param name="projectCookie">The project cookie.</param>
        /// <returns><c>true</c> if [is project registration inactive] [the specified project cookie]; otherwise, <c>false</c>.</returns>
        public bool IsProjectSetToInactive(string projectCookie)
        {
            if (!string.IsNullOrEmpty(projectCookie))
            {
                var matchingProject = SessionLightCacheSync.Instance.BasicCache?.OpenProjects?.FirstOrDefault(x => x.ProjectCookieGuid == projectCookie);

                if (matchingProject != null)
                {
                    // A null IsActive counts as not inactive, so the result is false.
                    return matchingProject.IsActive.HasValue ? (!matchingProject.IsActive.Value) : false;
                }
            }
            return false;
        }

        /// <summary>
        /// Invoked when project is closed or going to be closed by Revit
        /// </summary>
        public void HandleProjectClosed(string projectCookie)
        {
            SessionLightCacheSync.Instance.HandleProjectClosed(projectCookie);
        }

        /// <summary>
        /// Determines whether project's registration is considered active.
        /// </summary>
        /// <param name="projectInfo">The project information.</param>
        /// <returns><c>true</c> if this instance is project registration active; otherwise, <c>false</c>.</returns>
        public bool IsProjectRegistrationActive(ProjectInfo projectInfo)
        {
            // A null project or a null IsActive counts as not active. Together with
            // IsProjectSetToInactive, a null IsActive is neither active nor inactive.
            return projectInfo?.IsActive ?? false;
        }

        /// <summary>
        /// Determines whether project's registration is considered active.
        /// </summary>
        /// <param name="projectCookie">The project cookie.</param>
        /// <returns><c>true</c> if this instance is project registration active; otherwise, <c>false</c>.</returns>
        public bool IsProjectRegistrationActive(string projectCookie)
        {
            var project = SessionLightCacheSync.Instance.BasicCache?.OpenProjects?.FirstOrDefault(x => x.ProjectCookieGuid == projectCookie);
            return project?.IsActive ?? false;
        }

        /// <summary>
        /// Gets the mapping set from the cached project.
        /// </summary>
        /// <param name="projectCookie">The project cookie.</param>
        /// <returns>Soap.Models.MappingSet.</returns>
        public MappingSet GetMappingSetByProjectCookie(string projectCookie)
        {
            var matchingProject = SessionLightCacheSync.Instance.BasicCache?.OpenProjects?.FirstOrDefault(x => x.ProjectCookieGuid == projectCookie);
            // The cached mapping set list is searched by the project's mapping set Id, so the
            // result is the cached instance rather than the one stored on the project. With no
            // matching project, the lookup compares against a null Id.
            return SessionLightCacheSync.Instance.BasicCache?.MappingSetList?.FirstOrDefault(x => x.Id == matchingProject?.MappingSet?.Id);
        }

        /// <summary>
        /// Updates the basic cache copy of Workspace if it is owned by current user only.
        /// </summary>
        /// <param name="workspaceInfo">The workspace information.</param>
        public void Update_WorkspaceInfo(WorkspaceInfo workspaceInfo)
        {
            SessionLightCacheSync.Instance.Update_WorkspaceInfo(workspaceInfo);
        }

        /// <summary>
        /// Adds the or update project group into the cache.
        /// </summary>
        /// <param name="groupInfo">The group information.</param>
        public void AddOrUpdate_ProjectGroupInfo(ProjectGroupInfo groupInfo)
        {
            SessionLightCacheSync.Instance.AddOrUpdate_ProjectGroupInfo(groupInfo);
        }

        /// <summary>
        /// Removes the group information with all project associated.
        /// </summary>
        /// <param name="deleteGroupInfo">The delete group information.</param>
        public void Delete_GroupInfoWithAllProject(ProjectGroupInfo deleteGroupInfo)
        {
            SessionLightCacheSync.Instance.Delete_GroupInfoWithAllProject(deleteGroupInfo);
        }

        /// <summary>
        /// Clears the given project form the group or clears the entire list if no other projects.
        /// </summary>
        /// <param name="projectGuid">The project unique identifier.</param>
        /// <param name="groupInfo">The group information.</param>
        public void Delete_GroupBasedOnOpenProject(string projectGuid, ProjectGroupInfo groupInfo)
        {
            SessionLightCacheSync.Instance.Delete_GroupBasedOnOpenProject(projectGuid, groupInfo);
        }

        public void AddOrReplace_ProjectInfo(ProjectInfo projectInfo)
        {
            SessionLightCacheSync.Instance.AddOrReplace_ProjectInfo(projectInfo);
        }
        /// <summary>
        /// Gets the company logo stream.
        /// </summary>
        /// <returns>MemoryStream.</returns>
        public MemoryStream GetCompanyLogoStream()
        {
            return SessionLightCacheSync.Instance.GetCompanyLogoStream();
        }

        /// <summary>
        /// Gets the square company logo stream.
        /// </summary>
        /// <returns>MemoryStream.</returns>
        public MemoryStream GetSquareCompanyLogoStream()
        {
            return SessionLightCacheSync.Instance.GetSquareCompanyLogoStream();
        }
        /// <summary>
        /// Sets the company logo stream.
        /// </summary>
        /// <param name="updatedLogoStream">The updated logo stream.</param>
        public void SetCompanyLogoStream(MemoryStream updatedLogoStream)
        {
             SessionLightCacheSync.Instance.SetCompanyLogoStream(updatedLogoStream);
        }

        /// <summary>
        /// Sets the square company logo stream.
        /// </summary>
        /// <param name="updatedLogoStream">The updated logo stream.</param>
        public Task SetSquareCompanyLogoStream(MemoryStream updatedLogoStream)
        {
            return SessionLightCacheSync.Instance.SetSquareCompanyLogoStream(updatedLogoStream);
        }

        /// <summary>
        /// Updates the last invocation.
        /// </summary>
        /// <param name="commandPrpsCode">The command PRPS code.</param>
        /// <param name="commandLicenseGuid">The command license unique identifier.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="ruleGuid">The rule unique identifier.</param>
        internal void UpdateUserCommandInvocation(string commandPrpsCode, string commandLicenseGuid, string userName, string ruleGuid)
        {
             SessionLightCacheSync.Instance.UpdateUserCommandInvocation(commandPrpsCode, commandLicenseGuid, userName, ruleGuid);
        }

        /// <summary>
        /// Updates the user snooze settings.
        /// </summary>
        /// <param name="userSetting">The user setting.</param>
        /// <param name="companyId">The company unique identifier.</param>
        /// <param name="username">The username.</param>
        internal void UpdateUserSnoozeSettings(UserSettings userSetting, string companyId, string username)
        {
             SessionLightCacheSync.Instance.UpdateUserSnoozeSettings(userSetting, companyId, username);
        }

        /// <summary>
        /// Updates the project configuration sync management.
        /// </summary>
        /// <param name="projectConfig">The project configuration.</param>
        public void UpdateProjectConfigSettingForSyncManamgement(ProjectConfig projectConfig)
        {
             SessionLightCacheSync.Instance.UpdateProjectConfigSyncManagementSetting(projectConfig);
        }

        /// <summary>
        /// Updates the project setting for synchronize management.
        /// Expects settings related to sync management alone.
        /// </summary>
        /// <param name="projectGuid">The project unique identifier.</param>
        /// <param name="projectSettings">The project settings.</param>
        public void UpdateProjectSettingForSyncManamgement(string projectGuid, ProjectSettings projectSettings)
        {
             SessionLightCacheSync.Instance.UpdateProjectInfoSyncManagementSetting(projectGuid, projectSettings);
        }


    }
}
