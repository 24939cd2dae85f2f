using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;

namespace Soap.ProjectConfigs
{
    /// <summary>
    /// Edits the company's project configs. Edited configs are marked dirty and saved together on
    /// OK; the open project can be moved to the selected config at the same time.
    /// </summary>
    public class ProjectConfigViewModel : ViewModelBase
    {
        private readonly List<ProjectConfig> _dirtyProjectConfigs = new List<ProjectConfig>();
        private readonly ProjectInfo _currentProjectInfo;
        private ProjectConfig _selectedProjectConfig;

        /// <summary>
        /// The company's configs, with the project open in the document (if registered) as the one
        /// that may move to the selected config.
        /// </summary>
        public static ProjectConfigViewModel Create(Autodesk.Revit.DB.Document document, ProjectConfigView view)
        {
            var currentProjectInfo = document != null ? SessionLightCache.Instance.GetProjectInfo(document, false, nameof(ProjectConfigViewModel)) : null;
            return new ProjectConfigViewModel(SessionLightCache.Instance.GetAllProjectConfig(), currentProjectInfo)
            {
                AssociatedWindow = view
            };
        }

        public ProjectConfigViewModel(IEnumerable<ProjectConfig> projectConfigs, ProjectInfo currentProjectInfo = null)
        {
            _currentProjectInfo = currentProjectInfo;
            // Copies of the cache's configs, so Cancel leaves the cache as it was.
            ProjectConfigs = new ObservableCollection<ProjectConfig>(projectConfigs?.Where(x => x != null && x.IsDeleted != true).Select(x => x.DeepClone()) ?? Enumerable.Empty<ProjectConfig>());
            SelectedProjectConfig = ProjectConfigs.FirstOrDefault(x => string.Equals(x.ProjectConfigGuid, currentProjectInfo?.ProjectConfigGuid))
                                    ?? ProjectConfigs.FirstOrDefault(x => x.IsDefault == true)
                                    ?? ProjectConfigs.FirstOrDefault();
            HasProjectSettingsLoaded = true;
        }

        public ObservableCollection<ProjectConfig> ProjectConfigs { get; }

        public ProjectConfig SelectedProjectConfig
        {
            get => _selectedProjectConfig;
            set
            {
                if (Equals(_selectedProjectConfig, value)) return;
                _selectedProjectConfig = value;
                RefreshProperty(nameof(SelectedProjectConfig));
                LoadSelectedProjectConfigDetailsAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// A config the cache holds without its details takes them (fetched through the cache) into
        /// this dialog's copy, so its settings show and can be edited.
        /// </summary>
        public async Task LoadSelectedProjectConfigDetailsAsync()
        {
            var selected = SelectedProjectConfig;
            if (selected == null || selected.ProjectSettingsDetail != null || string.IsNullOrEmpty(selected.ProjectConfigGuid))
                return;
            var withDetails = await SessionLightCache.Instance.GetProjectConfigAsync(selected.ProjectConfigGuid, true).ConfigureAwait(false);
            if (withDetails != null)
            {
                await UIUtils.UIDispatcher.InvokeAsync(() => selected.Acquire(withDetails.DeepClone()));
            }
        }

        public bool HasProjectSettingsLoaded { get; private set; }

        public bool HasAdminPriviledges => SoapApplication.LicenseInfo?.IsAdminLogged ?? false;

        /// <summary>
        /// Takes the server's copy of the selected config when it is newer; edited configs keep
        /// their edits.
        /// </summary>
        public async Task GetUpdatedProjectConfigFromServerIfAvailable()
        {
            var selected = SelectedProjectConfig;
            if (selected == null || _dirtyProjectConfigs.Contains(selected) || string.IsNullOrEmpty(selected.ProjectConfigGuid))
                return;
            var latest = await MelreNixAppHelper.Instance.GetUpdatedProjectConfigAsync(selected.ProjectConfigGuid, selected.ModifiedDateUtc).ConfigureAwait(false);
            if (latest != null && latest.ModifiedDateUtc > selected.ModifiedDateUtc)
            {
                await UIUtils.UIDispatcher.InvokeAsync(() => selected.Acquire(latest));
            }
        }

        public void MarkSelectedProjectConfigAsDirty()
        {
            MarkAsDirty(SelectedProjectConfig);
        }

        /// <summary>
        /// The changed settings go to the config they were edited for, or to the selected one.
        /// </summary>
        public void MarkSelectedProjectConfigAsDirty(string changedProjectConfigId, UserInteractionSettings userInteractionSettings)
        {
            var projectConfig = ProjectConfigs.FirstOrDefault(x => string.Equals(x.ProjectConfigGuid, changedProjectConfigId)) ?? SelectedProjectConfig;
            if (projectConfig?.ProjectSettingsDetail != null && userInteractionSettings != null)
            {
                projectConfig.ProjectSettingsDetail.UserInteractionSettings = userInteractionSettings;
            }
            MarkAsDirty(projectConfig);
        }

        private void MarkAsDirty(ProjectConfig projectConfig)
        {
            if (projectConfig == null)
                return;
            projectConfig.IsModelDirty = true;
            if (!_dirtyProjectConfigs.Contains(projectConfig))
                _dirtyProjectConfigs.Add(projectConfig);
        }

        /// <summary>
        /// Asks whether the open project moves to the selected config. False when there is nothing
        /// to ask, null when the question was cancelled.
        /// </summary>
        public bool? GetUserChoiceForChangingProjectToCurrentSelection()
        {
            if (_currentProjectInfo == null || SelectedProjectConfig == null ||
                string.Equals(_currentProjectInfo.ProjectConfigGuid, SelectedProjectConfig.ProjectConfigGuid))
                return false;
            var choice = ChangeSelectionDialog.ShowChangeSelectionDialog(AssociatedWindow?.GetWindow(), ChangeSelectionDialogType.ForProjectConfig);
            return choice == null ? null : choice == ChangeSelectionAction.ChangeToSelected;
        }

        /// <summary>
        /// Null when nothing is to be saved; false when the user backs out because a newer copy of
        /// an edited config is on the server; true to go on with the save.
        /// </summary>
        public bool? CheckForLatestCopyAndConfirmChanges(OperationTracker ot, bool changeProjectToSelection)
        {
            if (!_dirtyProjectConfigs.Any() && !changeProjectToSelection)
                return null;
            foreach (var dirtyProjectConfig in _dirtyProjectConfigs.Where(x => !string.IsNullOrEmpty(x.ProjectConfigGuid)))
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"ProjectConfigViewModel, latest copy check: {dirtyProjectConfig.ProjectConfigGuid}", () => ot);
                if (!ProjectsViewModel.CheckForFreshConfigCopy(dirtyProjectConfig))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Registration rules that name a config no longer offered fall back to no config.
        /// </summary>
        public void UpdateRegistrationRules()
        {
            var setup = SessionLightCache.Instance.GetWorkspaceInfo()?.WorkspaceSettings?.FileRegistrationSetupV2;
            if (setup == null)
                return;
            var configGuids = new HashSet<string>(ProjectConfigs.Select(x => x.ProjectConfigGuid).Where(x => x != null));
            foreach (var rules in new[] { setup.FamilyRules, setup.NonWorksharedRules, setup.TemplateRules, setup.WorksharedRules })
            {
                foreach (var rule in rules?.RuleList ?? new List<FileRegistrationRuleV2>())
                {
                    var settings = rule?.RegistrationSettings;
                    if (settings?.ProjectConfigGuid != null && !configGuids.Contains(settings.ProjectConfigGuid))
                        settings.ProjectConfigGuid = null;
                }
            }
        }

        /// <summary>
        /// Saves the edited configs and, when chosen, moves the open project to the selected config.
        /// </summary>
        public async Task perform_ConfirmAllChangesAsync(OperationTracker ot, bool changeProjectToSelection)
        {
            var byWho = SoapApplication.LicenseInfo?.UserName;
            var openProjectCookies = _currentProjectInfo?.ProjectCookieGuid != null ? new List<string> { _currentProjectInfo.ProjectCookieGuid } : new List<string>();
            if (_dirtyProjectConfigs.Any())
            {
                var dirty = _dirtyProjectConfigs.ToList();
                SessionLightCacheSync.Instance.BasicCache?.Action_UpdateProjectConfigs(dirty);
                var savedDetails = await MelreNixAppHelper.Instance.UpdateProjectConfigs3Async(dirty, null, null, SelectedProjectConfig?.ProjectConfigGuid,
                    SelectedProjectConfig?.Name, openProjectCookies, byWho).ConfigureAwait(false);
                // The saved stamps go to the cache, so the next save finds no newer copy than its own.
                SessionLightCacheSync.Instance.BasicCache?.Action_AcquireUpdatedProjectConfigsDetails(savedDetails);
                dirty.ForEach(x => x.IsModelDirty = false);
                _dirtyProjectConfigs.Clear();
            }

            if (changeProjectToSelection && SelectedProjectConfig != null && openProjectCookies.Any())
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"ProjectConfigViewModel, project moves to config {SelectedProjectConfig.ProjectConfigGuid}", () => ot);
                var updatedProjects = await MelreNixAppHelper.Instance.UpdateProjectConfigByProjectCookieAsync(SelectedProjectConfig.ProjectConfigGuid, SelectedProjectConfig.Name, openProjectCookies).ConfigureAwait(false);
                updatedProjects?.ForEach(x => SessionLightCache.Instance.AddOrReplace_ProjectInfo(x));
            }
        }

        /// <summary>
        /// Copies the chosen settings of one config onto the others on the server, then takes the
        /// server's copies of the changed configs.
        /// </summary>
        public void PropagateProjectConfigSettings(ProjectConfig projectConfigFrom, List<ProjectConfig> projectConfigsTo, PropagateSettingsOptions propagateSettingsOptions, OperationTracker ot)
        {
            if (projectConfigFrom == null || projectConfigsTo?.Any() != true)
                return;
            DiagnosticLogging.Instance.LogIfEnabled(() => $"ProjectConfigViewModel, propagate from {projectConfigFrom.ProjectConfigGuid} to {projectConfigsTo.Count}", () => ot);
            MelreNixAppHelper.Instance.PropagateProjectConfigSettingsAsync(projectConfigFrom, projectConfigsTo, propagateSettingsOptions).ConfigureAwait(false).GetAwaiter().GetResult();
            foreach (var target in projectConfigsTo.Where(x => !string.IsNullOrEmpty(x?.ProjectConfigGuid)))
            {
                var latest = MelreNixAppHelper.Instance.GetProjectConfigAsync(target.ProjectConfigGuid).ConfigureAwait(false).GetAwaiter().GetResult();
                if (latest != null)
                    target.Acquire(latest);
            }
        }
    }
}
