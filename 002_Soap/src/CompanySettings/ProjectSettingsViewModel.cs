using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Models;
using Soap.MVVM;
using Soap.SessionCaching;
using ProjectInfo = Soap.Models.ProjectInfo;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Edits a project's settings: a copy of its settings (or, without its own, of its config's)
    /// and the config chosen for it. The caller applies the result to the selected projects.
    /// </summary>
    public class ProjectSettingsViewModel : ViewModelBase
    {
        private readonly string originalProjectConfigGuid;
        private ProjectConfig currentProjectConfig;
        private bool isProjectSettingsDirty;
        private bool isConfigSelectionChangeForProject;
        private RestoreCompanySettingsAction? restoreActionResult;

        public ProjectSettingsViewModel(Document document, Autodesk.Revit.ApplicationServices.Application application, ProjectInfo projectInfo, bool multipleSelected, bool isProjectSettingsAvailable, ProjectConfig projectConfig)
        {
            Document = document;
            Application = application;
            ProjectInfo = projectInfo;
            MultipleSelected = multipleSelected;
            IsProjectSettingsAvailable = isProjectSettingsAvailable;

            currentProjectConfig = projectConfig
                ?? projectInfo?.ProjectConfig
                ?? SessionLightCache.Instance.GetProjectConfigByGuid(projectInfo?.ProjectConfigGuid);
            originalProjectConfigGuid = currentProjectConfig?.ProjectConfigGuid;

            ProjectSettings = projectInfo?.ProjectSettings?.DeepClone() ?? new ProjectSettings();
            if (ProjectSettings.ProjectSettingsDetail == null)
            {
                ProjectSettings.ProjectSettingsDetail = currentProjectConfig?.ProjectSettingsDetail?.DeepClone();
            }
        }

        public Document Document { get; }

        public Autodesk.Revit.ApplicationServices.Application Application { get; }

        public ProjectInfo ProjectInfo { get; }

        public bool MultipleSelected { get; }

        public bool IsProjectSettingsAvailable { get; }

        public ProjectSettings ProjectSettings { get; }

        public ProjectSettingsDetail ProjectSettingsDetail => ProjectSettings?.ProjectSettingsDetail;

        /// <summary>
        /// The config chosen for the project; choosing another one loads that config's settings.
        /// </summary>
        public ProjectConfig CurrentProjectConfig
        {
            get => currentProjectConfig;
            set
            {
                if (Equals(currentProjectConfig, value)) return;
                currentProjectConfig = value;
                if (ProjectSettings != null && value?.ProjectSettingsDetail != null)
                {
                    ProjectSettings.ProjectSettingsDetail = value.ProjectSettingsDetail.DeepClone();
                    RefreshProperty(nameof(ProjectSettingsDetail));
                }
                VerifyChangeToSelectionFlag();
                MarkProjectSettingAsDirty();
                RefreshProperty(nameof(CurrentProjectConfigName));
                RefreshProperty(nameof(IsConfigSettingLockForProjectAdmins));
                RefreshProperty(nameof(CurrentProjectConfig));
            }
        }

        public string CurrentProjectConfigName => CurrentProjectConfig?.Name;

        public bool IsConfigSettingLockForProjectAdmins => CurrentProjectConfig?.IsLocked ?? false;

        /// <summary>
        /// The cached copy of the chosen config, which may be newer than the one being edited.
        /// </summary>
        public ProjectConfig LatestCopyOfConfig => string.IsNullOrWhiteSpace(CurrentProjectConfig?.ProjectConfigGuid)
            ? null
            : SessionLightCache.Instance.GetProjectConfigByGuid(CurrentProjectConfig.ProjectConfigGuid);

        public bool IsProjectSettingsDirty
        {
            get => isProjectSettingsDirty;
            set
            {
                if (isProjectSettingsDirty == value) return;
                isProjectSettingsDirty = value;
                RefreshProperty(nameof(IsProjectSettingsDirty));
            }
        }

        /// <summary>
        /// True when another config than the project's own was chosen.
        /// </summary>
        public bool IsConfigSelectionChangeForProject
        {
            get => isConfigSelectionChangeForProject;
            private set
            {
                if (isConfigSelectionChangeForProject == value) return;
                isConfigSelectionChangeForProject = value;
                RefreshProperty(nameof(IsConfigSelectionChangeForProject));
            }
        }

        public RestoreCompanySettingsAction? RestoreActionResult
        {
            get => restoreActionResult;
            set
            {
                if (restoreActionResult == value) return;
                restoreActionResult = value;
                RefreshProperty(nameof(RestoreActionResult));
            }
        }

        /// <summary>
        /// Takes the chosen config's settings again. On save, Reconnect drops the project's own
        /// settings so it follows the config; Copy keeps them as the project's own.
        /// </summary>
        public void RestoreDefaults(RestoreCompanySettingsAction? restoreAction)
        {
            if (restoreAction == null) return;
            RestoreActionResult = restoreAction;
            var configDetail = (LatestCopyOfConfig ?? CurrentProjectConfig)?.ProjectSettingsDetail;
            if (ProjectSettings != null && configDetail != null)
            {
                ProjectSettings.ProjectSettingsDetail = configDetail.DeepClone();
                RefreshProperty(nameof(ProjectSettingsDetail));
            }
            MarkProjectSettingAsDirty();
        }

        public void MarkProjectSettingAsDirty()
        {
            IsProjectSettingsDirty = true;
        }

        public void VerifyChangeToSelectionFlag()
        {
            IsConfigSelectionChangeForProject = !string.Equals(originalProjectConfigGuid, CurrentProjectConfig?.ProjectConfigGuid);
        }

        /// <summary>
        /// Whether the edited settings differ from those of the chosen config (its latest copy).
        /// </summary>
        public bool IsProjectSettingsDifferentThanProjectConfigSettings()
        {
            var configDetail = (LatestCopyOfConfig ?? CurrentProjectConfig)?.ProjectSettingsDetail;
            return !string.Equals(JsonConvert.SerializeObject(ProjectSettingsDetail), JsonConvert.SerializeObject(configDetail));
        }

        /// <summary>
        /// Takes the chosen config again from the cache after the configs were saved.
        /// </summary>
        public void RefreshProjectConfig(List<ProjectInfo> selectedProjectsInfo)
        {
            var latestCopyOfConfig = LatestCopyOfConfig;
            if (latestCopyOfConfig != null)
            {
                currentProjectConfig = latestCopyOfConfig;
            }
            VerifyChangeToSelectionFlag();
            RefreshProperty(nameof(CurrentProjectConfig));
            RefreshProperty(nameof(CurrentProjectConfigName));
            RefreshProperty(nameof(IsConfigSettingLockForProjectAdmins));
        }
    }
}
