/*
 * Keeps a process-wide, lazily created cache of company-level data fetched from the server: the
 * workspace, mapping sets, project configs, open projects and groups, and user command data. It
 * keeps that cache current as projects open and close and as settings change. The first read of
 * Instance builds the object and starts the background load, whose task is kept in
 * BasicDataLoadingTask. The fetch and list methods call AwaitBasicDataAsync before using
 * BasicCache, and continue with BasicCache null if loading failed. Mapping sets and project
 * configs are fetched in detail on demand and merged into the cached lists, and mapping details
 * are dropped again once no open project uses them.
 */
using Soap;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.SessionCaching
{
    public class SessionLightCacheSync
    {

        /// <summary>
        /// Task of the current or most recent basic-data load, null until LoadAsync first runs;
        /// LoadAsync checks its state to decide whether to load again, and AwaitBasicDataAsync
        /// waits on it.
        /// </summary>
        public Task BasicDataLoadingTask;

        private static SessionLightCacheSync _instance;
        /// <summary>
        /// The first access creates the object and starts loading; after Reset, the next access
        /// builds a fresh instance and loads everything again.
        /// </summary>
        public static SessionLightCacheSync Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SessionLightCacheSync();
                    _instance.InitLoading();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Drops the shared instance so the next Instance access creates a new one and fetches all
        /// data again; the old object and its cache are left as they are.
        /// </summary>
        public static void Reset()
        {
            _instance = null;
        }


        /// <summary>
        /// Blocks the caller only until perform_InitLoading returns, which is before the data load
        /// completes; callers that need the data wait with AwaitBasicData or AwaitBasicDataAsync.
        /// </summary>
        public void InitLoading()
        {
            perform_InitLoading().ConfigureAwait(false).GetAwaiter().GetResult();

        }

        public async Task perform_InitLoading()
        {
            await Task.Run(() =>
            {
            }).ConfigureAwait(false);

            // LoadAsync is not awaited. It runs synchronously up to its first pending await, by
            // which point BasicDataLoadingTask has been assigned, and the load then finishes in
            // the background.
            LoadAsync().ConfigureAwait(false);

        }

        /// <summary>
        /// Replaces the cached primary workspace; ignored when the cache is not loaded.
        /// </summary>
        public void Update_WorkspaceInfo(WorkspaceInfo workspaceInfo)
        {
            if (BasicCache != null)
            {
                BasicCache.PrimaryWorkspace = workspaceInfo;
            }
        }

        /// <summary>
        /// Returns the cached mapping set when details are not required or its Mappings are already
        /// present; otherwise it fetches the details from the server, which also merges them into
        /// the cache. An id not found in the cache is always fetched. The cache is read without
        /// waiting for the basic-data load, so during loading every request goes to the server.
        /// When ot is given, the server call is logged under it.
        /// </summary>
        public async Task<MappingSet> GetMapsetAsync(int mapsetId, bool ensureMappings, bool isAPICallWithExtendedTimeOut = false, OperationTracker ot = null)
        {
            var matchingMapset = SessionLightCacheSync.Instance.BasicCache?.MappingSetList.FirstOrDefault(x => x.Id == mapsetId);
            if (matchingMapset != null)
            {
                if (ensureMappings == false)
                {
                    return matchingMapset;
                }

                if (matchingMapset.Mappings != null)
                {
                    return matchingMapset;
                }

                //If IsDetailed is not true
                if (ot != null)
                    ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "GetMapsetAsync", $"FetchMapsetDetailsAsync API call, matchingMapset : " + matchingMapset?.Name);
                // The result is the freshly fetched object, not matchingMapset; the cached entry
                // receives the new mappings inside FetchMapsetDetailsAsync.
                var res = await SessionLightCacheSync.Instance.FetchMapsetDetailsAsync(mapsetId, isAPICallWithExtendedTimeOut).ConfigureAwait(false);
                if (ot != null)
                    ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "GetMapsetAsync", $"FetchMapsetDetailsAsync API call Completed");
                return res;
            }
            else
            {
                if (ot != null)
                    ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "GetMapsetAsync", $"FetchMapsetDetailsAsync API call");
                var res = await SessionLightCacheSync.Instance.FetchMapsetDetailsAsync(mapsetId, isAPICallWithExtendedTimeOut).ConfigureAwait(false);
                if (ot != null)
                    ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "GetMapsetAsync", $"FetchMapsetDetailsAsync API call Completed");
                return res;
            }
        }

        /// <summary>
        /// Returns null without a server call for ids of zero or below, such as the -1 that
        /// FetchOpenedProjectAsync passes for a project with no mapping set.
        /// </summary>
        private async Task<MappingSet> FetchMapsetDetailsAsync(int mapsetId, bool isAPICallWithExtendedTimeOut = false)
        {
            if (mapsetId > 0)
            {
                var mappingSet = await MelreNixAppHelper.Instance.GetMapsetWithDetailsWithHistoryAsync(mapsetId, "-", isAPICallWithExtendedTimeOut).ConfigureAwait(false);
                if (mappingSet != null)
                {
                    // Waits for the basic load, so the fetched set is merged into the loaded list
                    // rather than skipped while BasicCache is still null.
                    await AwaitBasicDataAsync().ConfigureAwait(false);
                    if (BasicCache?.MappingSetList != null)
                    {
                        // A set not yet listed is added as it is. A listed one keeps its object
                        // identity and only takes over the mappings and modified fields, so
                        // projects that reference the cached object see the new mappings. The
                        // returned object is the fetched one in both cases.
                        var storedMapset = BasicCache.MappingSetList.FirstOrDefault(x => object.Equals(x.Id, mappingSet.Id));
                        if (storedMapset == null)
                        {
                            BasicCache.MappingSetList.Add(mappingSet);
                        }
                        else
                        {
                            storedMapset.Mappings = mappingSet.Mappings;
                            storedMapset.ModifiedByName = mappingSet.ModifiedByName;
                            storedMapset.ModifiedDate = mappingSet.ModifiedDate;
                        }
                    }
                }
                return mappingSet;
            }
            return null;
        }

        /// <summary>
        /// Builds a diagnostics report for a failed project fetch, with license, clock, version,
        /// user and sync-log details, and sends it without awaiting. Any exception thrown while
        /// building the report or starting the send is swallowed here.
        /// </summary>
        private void GatherDiagnosticsForProjectSessionAndProjectInfoNull(string projectCookie, bool isForDependency)
        {
            try
            {
                var requestOptions = new RequestOptionsProjectSessionAndProjectInfoNull()
                {
                    ProjectGuid = projectCookie,
                    CompanyLicenseGuid = SoapApplication.LicenseInfo?.CompanyId,
                    SyncLogs = ClientSyncManager.Instance.GetLogs(),
                    CompanyName = SoapApplication.LicenseInfo?.CompanyName,
                    GuardianVersion= SoapCommonUtils.GetGuardianCurrentVersion()
                };

                requestOptions.LocalClockOffset = $"{LocalClock.Instance.LocalOffset.TotalMilliseconds}s";
                requestOptions.LocalDate = LocalClock.Instance.GetUnspecifiedNow();
                requestOptions.UtcDate = DateTime.UtcNow;
                requestOptions.RevitVersion = SoapApplication.RevitVersionInfo;
                requestOptions.UserName = MelreNixAppHelper.Instance.Username;
                requestOptions.IsForDependency = isForDependency;

                // Diagnostic logs are attached only when diagnostic logging is enabled and has
                // produced non-empty text.
                if (DiagnosticLogging.Instance?.IsEnabled == true && !string.IsNullOrEmpty(DiagnosticLogging.Instance.GetDiagnosticLogs()))
                {
                    requestOptions.DiagnosticLogs = DiagnosticLogging.Instance?.GetDiagnosticLogs();

                }

                MelreNixAppHelper.Instance.LogProjectSessionAndProjectInfoNullAsync(requestOptions).ConfigureAwait(false);
            }
            catch { }
        }

        /// <summary>
        /// Fetches a project by its cookie and, when it is not yet in OpenProjects, loads its
        /// mapping set, project settings and project config. Returns null for an empty cookie;
        /// otherwise it returns whatever the project lookup returned, even when the dependent loads
        /// failed.
        /// </summary>
        public async Task<ProjectInfo> FetchOpenedProjectAsync(string projectCookie, bool addToOpenProjects, string calleMethodName)
        {
            //not thread safe needs to be called through Task.Run

            if (string.IsNullOrEmpty(projectCookie))
            {
                return null;
            }

            var ot = OperationTracker.NewEntry();

            // Waits so that the OpenProjects check below sees the loaded cache; if loading failed,
            // BasicCache is null and no dependent data is fetched.
            await AwaitBasicDataAsync().ConfigureAwait(false);

            ProjectInfo projectInfo = null;
            try
            {
                ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"Called from: {calleMethodName}, projectGuid : {projectCookie}, addToOpenProjects : {addToOpenProjects}");
                ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"Start GetProjectInfoByCookieAsync");
                projectInfo = await MelreNixAppHelper.Instance.GetProjectInfoByCookieAsync(projectCookie).ConfigureAwait(false);
                ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"End GetProjectInfoByCookieAsync");
                // Dependent data is loaded only for a project whose cookie is not already in
                // OpenProjects, so fetching an already open project just returns the fresh info.
                // With addToOpenProjects false the project is not added, so the dependent loads
                // run again on every call.
                if (projectInfo != null && BasicCache != null && BasicCache.OpenProjects != null && !BasicCache.OpenProjects.Any(x => string.Equals(x.ProjectCookieGuid, projectInfo.ProjectCookieGuid)))
                {
                    if (addToOpenProjects)
                    {
                        BasicCache.OpenProjects.Add(projectInfo);
                        // The group is registered only when the project carries both a group id
                        // and group details.
                        if (projectInfo.GroupId != null && projectInfo.GroupInfo != null)
                        {
                            this.AddOrUpdate_ProjectGroupInfo(projectInfo.GroupInfo);
                        }
                    }

                    try
                    {
                        ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"Start GetMapsetAsync");
                        // All three fetches start before any is awaited, so they run at the same
                        // time. They are then awaited in order, and if an earlier one throws, the
                        // later ones are not awaited. A project without a mapping set passes -1,
                        // for which the detail fetch returns null.
                        var getMapsetAsync = GetMapsetAsync(projectInfo?.MappingSet?.Id ?? -1, true, true, ot.Forward()).ConfigureAwait(false);
                        ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"Start Perform_GetProjectSettingsAsync");
                        var getConfigSettingsAsync = Soap.Models.ProjectSettings.Perform_GetProjectSettingsAsync(projectInfo, null, true, ot.Forward()).ConfigureAwait(false);
                        ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"Start Perform_GetProjectConfigAsync");
                        var getProjConfigAsync = Soap.Models.ProjectSettings.Perform_GetProjectConfigAsync(projectInfo, true, true, ot.Forward()).ConfigureAwait(false);

                        await getMapsetAsync;
                        ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"End GetMapsetAsync");
                        await getConfigSettingsAsync;
                        ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"End Perform_GetProjectSettingsAsync");
                        await getProjConfigAsync;
                        ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"End Perform_GetProjectConfigAsync");
                    }
                    catch (Exception ex)
                    {
                        var stacktrace = new StackTrace(true).ToString() + Environment.NewLine;
                        ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"Error 1: {ex.AllDetails()}" + Environment.NewLine + " Stacktrace : " + stacktrace);
                        
                        // After 20 seconds a diagnostics report is sent, flagged as a dependency
                        // failure. The delay task is not awaited, so this method returns the
                        // project info at once.
                        Task.Delay(20000).ContinueWith((task) =>
                        {
                            this.GatherDiagnosticsForProjectSessionAndProjectInfoNull(projectCookie, true);
                        });
                        
                    }
                }
            }
            catch (Exception ex)
            {
                var stacktrace = new StackTrace(true).ToString()+Environment.NewLine;
                ClientSyncManager.Instance.AddLog_WithWeakSequence(ot, "FetchOpenedProjectAsync", $"Error 2: {ex.AllDetails()}" + Environment.NewLine +" Stacktrace : "+ stacktrace);

                // Failures outside the dependent loads are reported the same way, but with the
                // dependency flag false. projectInfo keeps whatever value it had when the
                // exception was thrown, which is null if the lookup itself failed.
                Task.Delay(20000).ContinueWith((task) =>
                {
                    this.GatherDiagnosticsForProjectSessionAndProjectInfoNull(projectCookie, false);
                });
            }

            return projectInfo;
        }

        /// <summary>
        /// Fetches a project config in detail and merges it into ProjectConfigList; returns null
        /// for an empty guid.
        /// </summary>
        public async Task<ProjectConfig> FetchProjectConfigAsync(string projectConfigGuid, bool isAPICallWithExtendedTimeOut = false)
        {
            //not thread safe needs to be called through Task.Run
            if (string.IsNullOrEmpty(projectConfigGuid))
            {
                return null;
            }
            await this.AwaitBasicDataAsync().ConfigureAwait(false);
            //let's get the details
            var projectConfig = await BasicCacheData.FetchProjectConfigDetailsAndEnsureDefaults(projectConfigGuid, isAPICallWithExtendedTimeOut).ConfigureAwait(false);
            if (projectConfig != null)
            {
                // If the initial load failed, BasicCache is null and the config is only returned,
                // not cached.
                if (BasicCache != null && BasicCache.ProjectConfigList == null)
                {
                    BasicCache.ProjectConfigList = new List<ProjectConfig>();
                }

                if (BasicCache?.ProjectConfigList != null)
                {
                    var storedConfig = BasicCache.ProjectConfigList.FirstOrDefault(x => string.Equals(x.ProjectConfigGuid, projectConfigGuid));
                    // An existing entry keeps its identity and takes over the fetched settings
                    // detail and the rest through Acquire, while a new guid is appended. The
                    // fetched object is returned either way.
                    if (storedConfig != null)
                    {
                        storedConfig.ProjectSettingsDetail = projectConfig.ProjectSettingsDetail;
                        storedConfig.Acquire(projectConfig);
                    }
                    else
                    {
                        BasicCache.ProjectConfigList.Add(projectConfig);
                    }
                }
            }
            return projectConfig;
        }

        #region Update session cache methods

        /// <summary>
        /// Removes the closed project and its group entry from the cache, then drops its mapping
        /// set's mappings unless another open project still uses them. The project is removed first
        /// so that it is not counted as a user. Unknown cookies are ignored.
        /// </summary>
        public void HandleProjectClosed(string projectCookie)
        {
            var projectInfo = BasicCache?.OpenProjects?.FirstOrDefault(x => string.Equals(x?.ProjectCookieGuid, projectCookie));
            if (projectInfo != null)
            {
                BasicCache.OpenProjects.Remove(projectInfo);
                BasicCache.Action_DeleteGroupBasedOnOpenProject(projectCookie, projectInfo.GroupInfo);
                var mapset = BasicCache.MappingSetList.FirstOrDefault(x => x.Id == projectInfo.MappingSet?.Id);
                ClearMapsetIfNotUsedByProjectsAndNotADefault(mapset);
            }
        }

        /// <summary>
        /// Frees the mappings of every detail-loaded set that no open project references. It then
        /// points each open project at the cached set with the same id, so projects and cache share
        /// one object.
        /// </summary>
        public void ClearMapsetIfNotUsedByProjectsAndNotADefault()
        {
            var loadedMapSets = BasicCache?.MappingSetList?.Where(x => x.IsDetailsLoaded)?.ToList();
            //first clear sets from other existing projects
            if (loadedMapSets != null && loadedMapSets.Any())
            {
                loadedMapSets.ForEach(x => ClearMapsetIfNotUsedByProjectsAndNotADefault(x));
            }

            //then update the mapsets in open projects
            if (BasicCache?.OpenProjects != null)
            {
                foreach (var project in BasicCache.OpenProjects)
                {
                    var mapset = BasicCache.MappingSetList.FirstOrDefault(x => project.MappingSet?.Id == x.Id);
                    if (mapset != null)
                    {
                        // A project whose set id is missing from the list keeps its current
                        // object.
                        project.MappingSet = mapset;
                    }
                }
            }
        }

        /// <summary>
        /// Setting Mappings to null makes the next GetMapsetAsync call with ensureMappings fetch
        /// the details again. A null set is ignored.
        /// </summary>
        private void ClearMapsetIfNotUsedByProjectsAndNotADefault(MappingSet mapset)
        {
            if (mapset != null)
            {
                if (!BasicCache.OpenProjects.Any(x => x.MappingSet?.Id == mapset.Id))
                {
                    mapset.Mappings = null;
                }
            }
        }

        public void ResetWorkspaceSettingsModelDirtyAndRemoveCommandsIfMarkedDeleted()
        {
        }

        #endregion

        /// <summary>
        /// Forwards to the cache's own group update; BasicCache must already be loaded, as must be
        /// the case for the other forwarding methods below.
        /// </summary>
        public void AddOrUpdate_ProjectGroupInfo(ProjectGroupInfo groupInfo)
        {
            BasicCache.Action_AddOrUpdateProjectGroup(groupInfo);
        }

        public void Delete_GroupInfoWithAllProject(ProjectGroupInfo deleteGroupInfo)
        {
            BasicCache.Action_DeleteGroupWithAllProject(deleteGroupInfo);
        }

        public void Delete_GroupBasedOnOpenProject(string projectGuid, ProjectGroupInfo groupInfo)
        {
            BasicCache.Action_DeleteGroupBasedOnOpenProject(projectGuid, groupInfo);
        }

        public void AddOrReplace_ProjectInfo(ProjectInfo projectInfo)
        {
            BasicCache.AddOrReplace_ProjectInfo(projectInfo);
        }

        /// <summary>
        /// Returns the cached list itself rather than a copy, or null when loading failed.
        /// </summary>
        public async Task<IEnumerable<MappingSet>> GetMapsetListAsync()
        {
            await this.AwaitBasicDataAsync().ConfigureAwait(false);
            return BasicCache?.MappingSetList;
        }

        public async Task LoadAsync()
        {
            // Loads when no load has started, the last one faulted or was cancelled, or it
            // completed without producing a cache. A load that is still running, or one that
            // succeeded, is left alone, and this call returns at once without waiting.
            bool isLoadingRequired = BasicDataLoadingTask == null || BasicDataLoadingTask.IsFaulted || BasicDataLoadingTask.IsCanceled || (BasicDataLoadingTask.Status == TaskStatus.RanToCompletion && this.BasicCache == null);
            
            if (isLoadingRequired)
            {
                // The task is stored before it is awaited, so concurrent AwaitBasicDataAsync calls
                // wait on this load.
                this.BasicDataLoadingTask = perform_LoadAsync();
                await this.BasicDataLoadingTask.ConfigureAwait(false);

                // Command bindings are revised after each load that finishes without throwing,
                // whether or not data arrived.
                GuardianCommandIntervention.Instance?.ReviseAllCommandBinding_companyLevel();
            }
        }

        public async Task perform_LoadAsync()
        {
            Stopwatch sw = Stopwatch.StartNew();


            // A null result leaves BasicCache unchanged; while it is still null, the next
            // LoadAsync call loads again.
            var basicCacheData = await MelreNixAppHelper.Instance.GetBasicChacheData2Async().ConfigureAwait(false);


            SetupData(basicCacheData);
            sw.Stop();
        }

        /// <summary>
        /// Installs the fetched data as the cache and starts both logo downloads without awaiting
        /// them. It also replaces null lists with empty ones, so later Add calls on OpenProjects,
        /// OpenProjectsGroup and MappingSetList work. Null data is ignored.
        /// </summary>
        private void SetupData(BasicCacheData basicCacheData)
        {
            if (basicCacheData != null)
            {
                this.BasicCache = basicCacheData;

                this.perform_GetCompanyLogoAsync().ConfigureAwait(false);

                this.Perform_GetSquareCompanyLogoAsync().ConfigureAwait(false);

                BasicCache.PrimaryWorkspace?.EnsureDefaults();
                if (BasicCache.OpenProjects == null)
                {
                    BasicCache.OpenProjects = new List<ProjectInfo>();
                }
                if (BasicCache.OpenProjectsGroup == null)
                {
                    BasicCache.OpenProjectsGroup = new List<ProjectGroupInfo>();
                }
                if (BasicCache.MappingSetList == null)
                {
                    BasicCache.MappingSetList = new List<MappingSet>();
                }
            }
        }

        /// <summary>
        /// Blocks the calling thread until the current load ends.
        /// </summary>
        public void AwaitBasicData()
        {
            AwaitBasicDataAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        public async Task AwaitBasicDataAsync()
        {
            // A faulted, cancelled or never-started load is not awaited, and one that fails while
            // awaited is waited out through WhenAny, so callers continue with BasicCache possibly
            // null rather than seeing the exception.
            if (this.BasicDataLoadingTask != null && !this.BasicDataLoadingTask.IsFaulted && !this.BasicDataLoadingTask.IsCanceled)
            {
                await Task.WhenAny(this.BasicDataLoadingTask).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Root of all cached data; it stays null until a load returns data.
        /// </summary>
        public BasicCacheData BasicCache { get; set; }

        /// <summary>
        /// Merges a saved copy into the cache through the cache's own method, then frees mapping
        /// details that no open project uses and re-links projects to the cached sets. Nothing
        /// happens when the cache is not loaded.
        /// </summary>
        public void AcquireBasicDataOnSave(BasicCacheData updatedCopy, bool acquireWorkspace, bool acquireMapsets, bool acquireProjects,
            UpdateCompanySummary summary, bool acquireProjectInformationForExistingProjects = false, bool forRefreshCache = false)
        {

            if (this.BasicCache != null)
            {
                this.BasicCache.AcquireBasicDataOnSave(updatedCopy, acquireWorkspace, acquireMapsets, acquireProjects, summary, acquireProjectInformationForExistingProjects, forRefreshCache);

                ClearMapsetIfNotUsedByProjectsAndNotADefault();
                if (acquireWorkspace)
                {
                    ResetWorkspaceSettingsModelDirtyAndRemoveCommandsIfMarkedDeleted();
                }
            }
        }

        /// <summary>
        /// Waits for loading, blocking the caller, and returns a clone of the cache, or null when
        /// loading failed.
        /// </summary>
        public BasicCacheData CloneBasicData()
        {
            this.AwaitBasicData();

            return this.BasicCache?.Clone();
        }

        /// <summary>
        /// Set by perform_GetCompanyLogoAsync or SetCompanyLogoStream and handed out as is by
        /// GetCompanyLogoStream, so every caller gets the same stream object.
        /// </summary>
        private System.IO.MemoryStream CompanyLogoByteStream { get; set; }

        private System.IO.MemoryStream SquareCompanyLogoByteStream { get; set; }

        /// <summary>
        /// Keeps the downloaded logo only when it has content; a null or empty download clears the
        /// stored logo. Returns whether a logo was kept.
        /// </summary>
        private async Task<bool> perform_GetCompanyLogoAsync()
        {
            var ms = await MelreNixAppHelper.Instance.GetCompanyLogoAsync().ConfigureAwait(false);
            if (ms != null && ms.Length > 0)
            {
                this.CompanyLogoByteStream = new System.IO.MemoryStream();
                this.CompanyLogoByteStream = ms;
                return true;
            }
            else
            {
                this.CompanyLogoByteStream = null;
                return false;
            }
        }

        /// <summary>
        /// Uses the downloaded blob, falling back to the logo bundled in the application resources
        /// when the download is null or empty. Returns true when either source yielded content.
        /// </summary>
        private async Task<bool> Perform_GetSquareCompanyLogoAsync()
        {
            var toReturn = false;
            var ms = await MelreNixAppHelper.Instance.DownloadBlobAsync("SquareCompanyLogo").ConfigureAwait(false);
            if (ms == null || ms.Length <= 0)
            {
                ms = await ResourceHelper.GetMemoryStreamFromPackUriAsync("pack://application:,,,/Guardian;component/Resources/GuardianLogo64.png").ConfigureAwait(false);
            }

            if (ms != null && ms.Length > 0)
            {
                await this.SetSquareCompanyLogoStream(ms).ConfigureAwait(false);
                toReturn = true;
            }
            else
            {
                await this.SetSquareCompanyLogoStream(null).ConfigureAwait(false);
            }
            return toReturn;
        }

        public System.IO.MemoryStream GetCompanyLogoStream()
        {
            return this.CompanyLogoByteStream;
        }

        public System.IO.MemoryStream GetSquareCompanyLogoStream()
        {
            return this.SquareCompanyLogoByteStream;
        }

        public void SetCompanyLogoStream(System.IO.MemoryStream updatedLogoStream)
        {
            this.CompanyLogoByteStream = updatedLogoStream;
        }

        /// <summary>
        /// Stores the given stream, which may be null, and writes SquareCompanyLogo.png: the given
        /// image when it has content, otherwise the bundled logo. The file is deleted only when the
        /// bundled logo is unavailable too, so the in-memory stream can be null while the file
        /// holds the bundled logo.
        /// </summary>
        public async Task SetSquareCompanyLogoStream(System.IO.MemoryStream updatedLogoStream)
        {
            this.SquareCompanyLogoByteStream = updatedLogoStream;

            if (this.SquareCompanyLogoByteStream != null && this.SquareCompanyLogoByteStream.Length > 0)
            {
                await FileHelper.SaveFileAsync(this.SquareCompanyLogoByteStream.ToArray(), "SquareCompanyLogo.png", "", true).ConfigureAwait(false);
            }
            else
            {
                var ms = await ResourceHelper.GetMemoryStreamFromPackUriAsync("pack://application:,,,/Guardian;component/Resources/GuardianLogo64.png").ConfigureAwait(false);
                if (ms != null && ms.Length > 0)
                {
                    await FileHelper.SaveFileAsync(ms.ToArray(), "SquareCompanyLogo.png", "", true).ConfigureAwait(false);
                }
                else
                {
                    FileHelper.DeleteFileFromTempFolder("SquareCompanyLogo.png");
                }
            }
        }

        /// <summary>
        /// Records, in UTC, when a user last ran a command, keyed by purpose code, user, license
        /// and rule. With a rule guid, the purpose code derived from that rule also matches.
        /// Example: a cached entry with code A and no rule, and a call with code B and rule r whose
        /// derived code is A, matches and is rewritten to code B and rule r. Without a rule guid
        /// the derived code stays empty. No match adds a new entry. Does nothing before the cache
        /// is loaded.
        /// </summary>
        internal void UpdateUserCommandInvocation(string commandPrpsCode, string commandLicenseGuid, string userName,string ruleGuid)
        {
            if (BasicCache != null)
            {
                if (BasicCache.UserCommandInvocations == null)
                {
                    BasicCache.UserCommandInvocations = new List<UserCommandInvocation>();
                }

                var invocationsList = BasicCache.UserCommandInvocations;
                string oldCmdPrpsCode = string.Empty;
                if (string.IsNullOrEmpty(ruleGuid) == false)
                {
                    oldCmdPrpsCode = CommandUtils.GetGuardianCommandPurposeCode(ruleGuid);
                }

                // Rules match when both guids are empty, when the guids are equal, or when the
                // cached entry has the derived code and no rule guid.
                var matchingInvocation = invocationsList?.FirstOrDefault(x => (string.Equals(x.CmdPrpsCode, commandPrpsCode) || string.Equals(x.CmdPrpsCode, oldCmdPrpsCode)) 
                                        && string.Equals(x.Username, userName) && string.Equals(x.CompanyLicenseGuid, commandLicenseGuid) && ((string.IsNullOrEmpty(x.RuleGuid) && string.IsNullOrEmpty(ruleGuid)) || string.Equals(x.RuleGuid, ruleGuid) || (string.Equals(x.CmdPrpsCode, oldCmdPrpsCode) && string.IsNullOrEmpty(x.RuleGuid))));

                if (matchingInvocation != null)
                {
                    matchingInvocation.LastInvocation = DateTime.UtcNow;
                    if (string.IsNullOrEmpty(ruleGuid) == false)
                    {
                        matchingInvocation.RuleGuid = ruleGuid;
                        matchingInvocation.CmdPrpsCode = commandPrpsCode;
                    }
                }
                else
                {
                    invocationsList.Add(new UserCommandInvocation()
                    {
                        CmdPrpsCode = commandPrpsCode,
                        RuleGuid =ruleGuid,
                        CompanyLicenseGuid = commandLicenseGuid,
                        Username = userName,
                        LastInvocation = DateTime.UtcNow
                    });
                }
            }
        }

        /// <summary>
        /// Applies each incoming command override to the cached user settings, matched by purpose
        /// code and rule guid, where two empty guids count as equal. A matched override with a
        /// snooze preference takes it, plus the name and code when a rule guid is given. A matched
        /// override whose incoming preference is null is removed, and an unmatched one with a
        /// preference is added as the incoming object itself. Ignored before loading or when no
        /// overrides are given.
        /// </summary>
        internal void UpdateUserSnoozeSettings(UserSettings updatedUserSettings, string companyId, string username)
        {
            if (BasicCache != null && updatedUserSettings?.CommandOverrides != null)
            {
                if (BasicCache.UserSettings == null)
                {
                    BasicCache.UserSettings = new Soap.Models.UserSettings();
                }

                var userSettings = BasicCache.UserSettings;
                if (userSettings.CommandOverrides == null)
                {
                    userSettings.CommandOverrides = new List<UserCommandOverride>();
                }

                var existingOverrides = userSettings.CommandOverrides;
                foreach (var updatedUserOverride in updatedUserSettings.CommandOverrides)
                {
                    var matchingOverrideInCache = existingOverrides?.FirstOrDefault(x => string.Equals(x.CommandPurposeCode, updatedUserOverride.CmdPrpsCode) &&
                                        (((string.IsNullOrEmpty(x.RuleGuid) && string.IsNullOrEmpty(updatedUserOverride.RuleGuid)) || string.Equals(x.RuleGuid, updatedUserOverride.RuleGuid))));
                    if (matchingOverrideInCache != null)
                    {
                        if (updatedUserOverride.CmdSnoozePref != null)
                        {
                            matchingOverrideInCache.CmdSnoozePref = updatedUserOverride.CmdSnoozePref;
                            if (string.IsNullOrEmpty(updatedUserOverride.RuleGuid) == false)
                            {
                                matchingOverrideInCache.CmdName = updatedUserOverride.CmdName;
                                matchingOverrideInCache.CmdPrpsCode = updatedUserOverride.CmdPrpsCode;
                            }
                        }
                        else
                        {
                            existingOverrides.Remove(matchingOverrideInCache);
                        }
                    }
                    else if (updatedUserOverride.CmdSnoozePref != null)
                    {
                        existingOverrides.Add(updatedUserOverride);
                    }
                }
            }
        }

        /// <summary>
        /// Copies only the sync-management flag and settings from the given config onto the cached
        /// config with the same guid. Other settings are untouched, and missing source values
        /// become null.
        /// </summary>
        internal void UpdateProjectConfigSyncManagementSetting(ProjectConfig projectConfig)
        {
            var matchingProjectConfig = BasicCache?.ProjectConfigList?.FirstOrDefault(x => x.ProjectConfigGuid == projectConfig.ProjectConfigGuid);
            if (matchingProjectConfig!=null)
            {
                matchingProjectConfig.ProjectSettingsDetail.UserInteractionSettings.EnableSyncManagement = projectConfig?.ProjectSettingsDetail?.UserInteractionSettings?.EnableSyncManagement;
                matchingProjectConfig.ProjectSettingsDetail.UserInteractionSettings.SyncManagementSettings = projectConfig?.ProjectSettingsDetail?.UserInteractionSettings?.SyncManagementSettings;
            }
        }

        /// <summary>
        /// Does the same for the open project with the given cookie, but only when that project
        /// already has interaction settings to write into.
        /// </summary>
        internal void UpdateProjectInfoSyncManagementSetting(string projectGuid, ProjectSettings projectSettings)
        {
            var matchingProject = BasicCache?.OpenProjects.FirstOrDefault(x => x.ProjectCookieGuid == projectGuid);
            if (matchingProject != null && matchingProject.ProjectSettings != null && matchingProject.ProjectSettings.UserInteractionSettings != null)
            {
                matchingProject.ProjectSettings.UserInteractionSettings.EnableSyncManagement = projectSettings?.UserInteractionSettings?.EnableSyncManagement;
                matchingProject.ProjectSettings.UserInteractionSettings.SyncManagementSettings = projectSettings?.UserInteractionSettings?.SyncManagementSettings;
            }
        }
    }
}
