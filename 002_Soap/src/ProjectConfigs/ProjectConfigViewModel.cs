using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.Mapping;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.MVVM;
using Soap.ProjectConfigs.TaskDialogs;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;

namespace Soap.ProjectConfigs
{
    /// <summary>
    /// Edits the company's project configs. Edited, new and deleted configs are saved together on
    /// OK; the open project can be moved to the selected config at the same time.
    /// </summary>
    public class ProjectConfigViewModel : ViewModelBase
    {
        private readonly List<ProjectConfig> _dirtyProjectConfigs = new List<ProjectConfig>();
        private readonly List<ProjectConfig> _deletedProjectConfigs = new List<ProjectConfig>();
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
            CreateNewProjectConfigCommand = new ActionRelayCommand(CreateNewProjectConfig);
            RenameProjectConfigCommand = new ActionRelayCommand(RenameProjectConfig, () => SelectedProjectConfig != null);
            DuplicateProjectConfigCommand = new ActionRelayCommand(DuplicateProjectConfig, () => SelectedProjectConfig != null);
            // As for mapsets, the default config is not deleted.
            DeleteSelectedProjectConfigCommand = new ActionRelayCommand(DeleteSelectedProjectConfig, () => SelectedProjectConfig != null && SelectedProjectConfig.IsDefault != true);
        }

        public ActionRelayCommand CreateNewProjectConfigCommand { get; }
        public ActionRelayCommand RenameProjectConfigCommand { get; }
        public ActionRelayCommand DuplicateProjectConfigCommand { get; }
        public ActionRelayCommand DeleteSelectedProjectConfigCommand { get; }

        /// <summary>
        /// Each deleted config that was in use, with the config replacing it; sent with the save.
        /// </summary>
        public List<ProjectConfigReplacementInfo> DeleteAndReplaceProjectConfigGuidList { get; } = new List<ProjectConfigReplacementInfo>();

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
        /// The name of a new, renamed or duplicated config, asked in its dialog; null when cancelled.
        /// </summary>
        private AddEditDuplicateProjectConfigViewModel ShowAddEditDuplicateProjectConfigView(ProjectConfigDialogType dialogType, string projectConfigName, bool isLocked)
        {
            var view = new AddEditDuplicateProjectConfigView(AssociatedWindow?.GetWindow());
            var viewModel = new AddEditDuplicateProjectConfigViewModel(dialogType, ProjectConfigs, projectConfigName, isLocked) { AssociatedWindow = view };
            view.DataContext = viewModel;
            view.ShowDialog();
            return viewModel.DialogResult ? viewModel : null;
        }

        private void CreateNewProjectConfig()
        {
            var viewModel = ShowAddEditDuplicateProjectConfigView(ProjectConfigDialogType.New, null, false);
            if (viewModel != null)
                AddProjectConfig(viewModel.ProjectConfigName, viewModel.IsLocked, ProjectSettingsDetail.GetDefault());
        }

        /// <summary>
        /// A copy of the selected config's settings under a new name, with its own copies of their
        /// messages' references.
        /// </summary>
        private void DuplicateProjectConfig()
        {
            var source = SelectedProjectConfig;
            var viewModel = ShowAddEditDuplicateProjectConfigView(ProjectConfigDialogType.Duplicate,
                SoapCommonUtils.AutoGenerateProjectConfigName(source.Name, ProjectConfigs.ToList()), source.IsLocked == true);
            if (viewModel == null)
                return;
            var projectSettingsDetail = source.ProjectSettingsDetail?.DeepClone() ?? ProjectSettingsDetail.GetDefault();
            projectSettingsDetail.UserInteractionSettings?.CheckAndCreateCopyOfRTFReference();
            AddProjectConfig(viewModel.ProjectConfigName, viewModel.IsLocked, projectSettingsDetail);
        }

        /// <summary>
        /// A new config, saved with the others on OK; as for mapsets, a project admin who makes it
        /// is its admin.
        /// </summary>
        private void AddProjectConfig(string name, bool isLocked, ProjectSettingsDetail projectSettingsDetail)
        {
            var projectConfig = new ProjectConfig
            {
                ProjectConfigGuid = Guid.NewGuid().ToString(), Name = name, IsLocked = isLocked, IsDefault = false, IsDeleted = false,
                ProjectSettingsDetail = projectSettingsDetail,
            };
            var admin = SoapApplication.LicenseInfo?.IsProjectAdminLogged == true ? ProjectAdministrator.CreateNewFromCurrent() : null;
            if (admin != null)
                projectConfig.ConfigAdministrators = new List<ProjectAdministrator> { admin };
            ProjectConfigs.Add(projectConfig);
            MarkAsDirty(projectConfig);
            SelectedProjectConfig = projectConfig;
        }

        private void RenameProjectConfig()
        {
            var projectConfig = SelectedProjectConfig;
            var viewModel = ShowAddEditDuplicateProjectConfigView(ProjectConfigDialogType.Rename, projectConfig.Name, projectConfig.IsLocked == true);
            if (viewModel == null)
                return;
            projectConfig.Name = viewModel.ProjectConfigName;
            projectConfig.RefreshProperty(nameof(ProjectConfig.Name));
            MarkAsDirty(projectConfig);
        }

        /// <summary>
        /// As mapsets are deleted: a config in use by projects, or picked earlier in this dialog to
        /// replace a deleted one, goes only with the config the user picks to replace it, which
        /// becomes the selection (a message tells when no other config is left); else the user
        /// confirms. The deletion is saved on OK.
        /// </summary>
        private void DeleteSelectedProjectConfig()
        {
            var projectConfig = SelectedProjectConfig;
            ProjectConfig replacement = null;
            if (DeleteAndReplaceProjectConfigGuidList.Any(x => x.ReplaceConfigGuid == projectConfig.ProjectConfigGuid)
                || MelreNixAppHelper.Instance.IsProjectConfigInUseByProjects(new List<string> { projectConfig.ProjectConfigGuid }))
            {
                var view = new ProjectConfigInUseView(AssociatedWindow?.GetWindow());
                var viewModel = new ProjectConfigInUseViewModel(new List<ProjectConfig> { projectConfig }, ProjectConfigs) { AssociatedWindow = view };
                if (viewModel.ProjectConfigList?.Any() != true)
                {
                    ProjectConfigInUseDialog.ShowMessage(AssociatedWindow?.GetWindow());
                    return;
                }
                view.DataContext = viewModel;
                replacement = view.ShowDialog() == true ? viewModel.SelectedProjectConfig?.Item : null;
                if (replacement == null)
                    return;
                // Earlier entries that this config replaced move on to its replacement, so none
                // ends on a deleted config: with 5→7 listed, deleting 7 for 9 makes 5→9 and 7→9.
                DeleteAndReplaceProjectConfigGuidList.Where(x => x.ReplaceConfigGuid == projectConfig.ProjectConfigGuid).ToList()
                    .ForEach(x => x.ReplaceConfigGuid = replacement.ProjectConfigGuid);
                DeleteAndReplaceProjectConfigGuidList.Add(new ProjectConfigReplacementInfo(projectConfig.ProjectConfigGuid, replacement.ProjectConfigGuid));
            }
            else if (!MessageDialog.ShowYesNoDialog(Resources.DeleteProjectConfig_confirmation, MessageDialogStyle.Question))
            {
                return;
            }
            projectConfig.IsDeleted = true;
            _dirtyProjectConfigs.Remove(projectConfig);
            _deletedProjectConfigs.Add(projectConfig);
            ProjectConfigs.Remove(projectConfig);
            SelectedProjectConfig = replacement ?? ProjectConfigs.FirstOrDefault(x => x.IsDefault == true) ?? ProjectConfigs.FirstOrDefault();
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
            if (!_dirtyProjectConfigs.Any() && !_deletedProjectConfigs.Any() && !changeProjectToSelection)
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
        /// Saves the edited and deleted configs (with the replacements of those in use) and, when
        /// chosen, moves the open project to the selected config.
        /// </summary>
        public async Task perform_ConfirmAllChangesAsync(OperationTracker ot, bool changeProjectToSelection)
        {
            var byWho = SoapApplication.LicenseInfo?.UserName;
            var openProjectCookies = _currentProjectInfo?.ProjectCookieGuid != null ? new List<string> { _currentProjectInfo.ProjectCookieGuid } : new List<string>();
            if (_dirtyProjectConfigs.Any() || _deletedProjectConfigs.Any())
            {
                var dirty = _dirtyProjectConfigs.ToList();
                // The cache strips the transactions marked deleted, so it is filled before the send.
                SessionLightCacheSync.Instance.BasicCache?.Action_UpdateProjectConfigs(dirty.Concat(_deletedProjectConfigs));
                var savedDetails = await MelreNixAppHelper.Instance.UpdateProjectConfigs3Async(dirty, _deletedProjectConfigs.Select(x => x.ProjectConfigGuid).ToList(),
                    DeleteAndReplaceProjectConfigGuidList, SelectedProjectConfig?.ProjectConfigGuid,
                    SelectedProjectConfig?.Name, openProjectCookies, byWho).ConfigureAwait(false);
                // The saved stamps go to the cache, so the next save finds no newer copy than its own.
                SessionLightCacheSync.Instance.BasicCache?.Action_AcquireUpdatedProjectConfigsDetails(savedDetails);
                dirty.ForEach(x => x.IsModelDirty = false);
                _dirtyProjectConfigs.Clear();
                _deletedProjectConfigs.Clear();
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
