/*
 * Applies a project-settings edit from a ProjectSettingsViewModel to one project and any other
 * selected projects. If the edit is dirty, the code chooses one of three outcomes. It can fork the
 * settings into each project and save them in batches. It can write the edit into the project's
 * existing config. It can create a new config and point every selected project at it. Config saves
 * update the session cache first and then the server. While it works, the method logs postable
 * command settings whose RTF or message data is empty or lost, and sends that log at the end. It
 * then revises command bindings in GuardianCommandIntervention by comparing the caller's previous
 * flag values with the saved ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using Newtonsoft.Json;
using Soap.CompanySettings.ProjectsFeed;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;

namespace Soap.CompanySettings
{
    public partial class ProjectsViewModel : ViewModelBase
    {
        /// <summary>
        /// projectInfo and projSettingViewModel are dereferenced without null checks from the
        /// selection step onward, so callers must pass both. The four prev* values are the
        /// user-interaction flags from before the edit; they are only compared at the end to decide
        /// which command bindings to revise. projectSettingsOverrideChoice, when given, replaces
        /// the dialog. isForProjectsViewModel turns on forked-settings tracking and removal of
        /// dontShowAfterCommands. projectGuidsNotHavingForkedSettings is filled in place, with no
        /// null check, on the override path of the projects view.
        /// </summary>
        public static void UpdateSelectedProjectsInfo(ProjectInfo projectInfo,
            List<ProjectInfo> selectedProjectsInfo,
            bool hasProjectSettingsDetail,
            bool hasForkedSettings,
            List<string> projectGuidsNotHavingForkedSettings,
            bool? prevPromptUserForUnpinValue,
            bool? prevPromptUserForDeleteWithDependents,
            bool? prevNotifyForDeleteWithDependents,
            bool? prevEnableSyncManagement,
            ProjectSettingsViewModel projSettingViewModel,
            bool isForProjectsViewModel,
            List<string> dontShowAfterCommands,
            ProjectsViewModel projectsViewModel = null,
            Window projectsWindow = null,
            ProjectSettingsOverrideChoice? projectSettingsOverrideChoice = null)
        {
            // Set by any of the diagnostic scans when a postable command setting has empty message
            // data. Together with the log, this flag gates the email sent at the end.
            var bRTFContainsError = false;
            // Every step appends to this diagnostic log. Its first line is always written, so the
            // log is never empty by the end and the email depends in practice on
            // bRTFContainsError.
            var stringBuilder = new StringBuilder();

            // A null projectInfo is tolerated only here, for the log text.
            var projectInfoStr = projectInfo == null
                ? "null"
                : $"Name: {projectInfo.ProjectName}, ProjectCookieGuid: {projectInfo.ProjectCookieGuid}, ProjectConfigGuid: {projectInfo.ProjectConfigGuid}, ProjectConfigName: {projectInfo.ProjectConfigName}";
            stringBuilder.AppendLine($"projectInfo: {projectInfoStr}");
            // A null selection becomes an empty list, so the loops below never see null. The main
            // project is then added, making it a one-element list.
            if (selectedProjectsInfo == null) selectedProjectsInfo = new List<ProjectInfo>();

            // The project is added only if no entry has the same ProjectCookieGuid. For example,
            // with [A, B] and a different instance of A, nothing is added, and later per-selection
            // writes go to the instance already in the list.
            if (!selectedProjectsInfo.Any(x => x.ProjectCookieGuid == projectInfo.ProjectCookieGuid))
                selectedProjectsInfo.Add(projectInfo);
            // When the edit carries settings detail but the project has no detail of its own,
            // HasProjectOverride is cleared to null.
            if (projSettingViewModel.ProjectSettings.ProjectSettingsDetail != null &&
                projectInfo.ProjectSettings?.ProjectSettingsDetail == null)
                projectInfo.HasProjectOverride = null;
            // When the user picked another config, the freshest copy of it is chosen. For example,
            // if the cache copy has ModifiedDateUtc 10:00 and the view model's copy 10:05, the
            // view model's copy wins.
            if (projSettingViewModel.IsConfigSelectionChangeForProject)
            {
                var latestCopyOfConfig = SessionLightCache.Instance.GetProjectConfigByGuid(projSettingViewModel.CurrentProjectConfig.ProjectConfigGuid);
                if (latestCopyOfConfig != null)
                {
                    if (projSettingViewModel.CurrentProjectConfig.ModifiedDateUtc >
                        latestCopyOfConfig.ModifiedDateUtc)
                        latestCopyOfConfig = projSettingViewModel.CurrentProjectConfig;
                }

                // If the cache has no config with that guid, latestCopyOfConfig stays null and is
                // passed on as null.
                updateProjectConfigForProjects(selectedProjectsInfo, latestCopyOfConfig);
            }

            // Everything in this branch runs only for an unsaved edit. A clean edit only refreshes
            // the config at the bottom.
            if (projSettingViewModel.IsProjectSettingsDirty)
            {
                // The postable command list is replaced by a new list without the entries marked
                // IsDeleted, so deleted commands are not saved anywhere below.
                if (projSettingViewModel.ProjectSettings.ProjectSettingsDetail != null &&
                    projSettingViewModel.ProjectSettingsDetail.UserInteractionSettings != null)
                    projSettingViewModel.ProjectSettings.ProjectSettingsDetail.UserInteractionSettings.PostableCommandSettings =
                        projSettingViewModel.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings
                            ?.PostableCommandSettings?.Where(x => !x.IsDeleted).ToList();

                // Set to true when the edit must be saved as per-project (forked) settings instead
                // of into a config. A project without a config guid never sets it, so it takes the
                // non-override branch further down.
                var bOverrideProjectSettings = false;
                if (!string.IsNullOrEmpty(projectInfo.ProjectConfigGuid))
                {
                    // The project has no settings of its own and the edit differs from its config,
                    // so a choice is needed: override, update the config, or make a new config.
                    if (!hasProjectSettingsDetail && projSettingViewModel.IsProjectSettingsDifferentThanProjectConfigSettings())
                    {
                        stringBuilder.AppendLine("hasProjectSettingsDetail: False, IsProjectSettingsDifferentThanProjectConfigSettings: True");
                        ProjectSettingsOverrideChoice? overrideChoice;
                        // A preset choice skips the dialog. A null choice saves nothing here and
                        // leaves bOverrideProjectSettings false, so the non-override branch below
                        // runs.
                        if (projectSettingsOverrideChoice != null)
                            overrideChoice = projectSettingsOverrideChoice;
                        else
                            overrideChoice =
                                ShowProjectSettingsOverrideChoiceDialog(projSettingViewModel.CurrentProjectConfigName,
                                    projSettingViewModel.IsConfigSettingLockForProjectAdmins, projectsWindow);

                        if (overrideChoice != null)
                        {
                            // Collects the configs to push to the cache and the server. byWho is
                            // the licensed user's name, sent with the server update.
                            var newProjectConfigs = new List<ProjectConfig>();
                            var byWho = SoapApplication.LicenseInfo.UserName;
                            // Only on the projects view: a missing ProjectConfig is looked up in
                            // the basic cache by guid. It stays null when the cache has no match.
                            if (isForProjectsViewModel && projectInfo.ProjectConfig == null &&
                                !string.IsNullOrEmpty(projectInfo.ProjectConfigGuid))
                                projectInfo.ProjectConfig = SessionLightCacheSync.Instance.BasicCache.ProjectConfigList
                                    ?.FirstOrDefault(x => x.ProjectConfigGuid == projectInfo.ProjectConfigGuid);

                            switch (overrideChoice.Value)
                            {
                                // This case only sets the flag. The per-project save happens in
                                // the override block further down.
                                case ProjectSettingsOverrideChoice.OverrideSettings:
                                    stringBuilder.AppendLine("overrideChoice: OverrideSettings");

                                    bOverrideProjectSettings = true;

                                    break;
                                case ProjectSettingsOverrideChoice.UpdateConfig:
                                {
                                    stringBuilder.AppendLine("overrideChoice: UpdateConfig");

                                    // A preset UpdateConfig always overwrites. Otherwise
                                    // CheckForFreshConfigCopy on the current config decides. A
                                    // false result breaks out without saving, and the flag stays
                                    // false.
                                    var shouldOverwrite = (projectSettingsOverrideChoice != null &&
                                                           projectSettingsOverrideChoice.Value ==
                                                           ProjectSettingsOverrideChoice.UpdateConfig) ||
                                                          CheckForFreshConfigCopy(projSettingViewModel
                                                              .CurrentProjectConfig);

                                    stringBuilder.AppendLine($"shouldOverwrite: {shouldOverwrite}");
                                    if (!shouldOverwrite)
                                        break;

                                    // The edit is deep-cloned, and its parent set to a clone of
                                    // ProjectSettings, so the conversion below works on copies
                                    // instead of the view model's objects.
                                    var projSettingsDetailLocal =
                                        projSettingViewModel.ProjectSettingsDetail.DeepClone();
                                    projSettingsDetailLocal.SetParentProjectSettings(
                                        projSettingViewModel.ProjectSettings.DeepClone());
                                    try
                                    {
                                        {
                                            // This is a diagnostic pass only; it changes no data.
                                            // Each updated command is matched to the old config's
                                            // command by CommandCode. The pair is logged when the
                                            // old MessageRtf is non-blank and the new one is
                                            // blank. For example, an old X with RTF text and a new
                                            // X with an empty MessageRtf gets logged.
                                            if (projectInfo?.ProjectConfig?.ProjectSettingsDetail
                                                ?.UserInteractionSettings?.PostableCommandSettings != null &&
                                                projSettingsDetailLocal?.UserInteractionSettings
                                                    ?.PostableCommandSettings != null)
                                            {
                                                var oldSettings =
                                                    projectInfo.ProjectConfig.ProjectSettingsDetail
                                                        .UserInteractionSettings.PostableCommandSettings;
                                                var updatedSettings =
                                                    projSettingsDetailLocal.UserInteractionSettings
                                                        .PostableCommandSettings;
                                                if (oldSettings != null && oldSettings.Count > 0 &&
                                                    updatedSettings != null && updatedSettings.Count > 0)
                                                {
                                                    var bSettingsChanged = false;
                                                    var sb = new StringBuilder();
                                                    foreach (var updatedPostableCommandSetting in updatedSettings)
                                                    {
                                                        var oldSetting = oldSettings.FirstOrDefault(x =>
                                                            x.CommandCode == updatedPostableCommandSetting.CommandCode);
                                                        if (oldSetting != null &&
                                                            string.IsNullOrWhiteSpace(updatedPostableCommandSetting
                                                                .MessageRtf) &&
                                                            !string.IsNullOrWhiteSpace(oldSetting
                                                                .MessageRtf))
                                                        {
                                                            sb.AppendLine(
                                                                $"Old: {JsonConvert.SerializeObject(oldSetting)}");
                                                            sb.AppendLine(
                                                                $"Updated: {JsonConvert.SerializeObject(updatedPostableCommandSetting)}");
                                                            sb.AppendLine();
                                                            bSettingsChanged = true;
                                                            bRTFContainsError = true;
                                                        }
                                                    }

                                                    if (bSettingsChanged)
                                                    {
                                                        stringBuilder.AppendLine(sb.ToString());
                                                        stringBuilder.AppendLine();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }

                                    // If LatestCopyOfConfig is set, it replaces ProjectConfig
                                    // first, and the converted detail is then assigned to it, so
                                    // the edit is what gets uploaded.
                                    if (projSettingViewModel.LatestCopyOfConfig != null)
                                        projectInfo.ProjectConfig = projSettingViewModel.LatestCopyOfConfig;
                                    // Writes the converted edit into ProjectConfig, which must be
                                    // non-null at this point. If a latest copy was set above, that
                                    // copy receives the edit.
                                    projectInfo.ProjectConfig.ProjectSettingsDetail =
                                        ProjectSettingsDetailLocal.Convert(projSettingsDetailLocal);

                                    // Only this one config is saved, and only this project's
                                    // cookie is sent to the server below.
                                    newProjectConfigs.Add(projectInfo.ProjectConfig);

                                    // The cache is updated first. The server call is then blocked
                                    // on with GetResult, so the method waits for it. Its arguments
                                    // are the configs, two nulls, the config's guid and name, the
                                    // project cookies, and the user name.
                                    SessionLightCacheSync.Instance.BasicCache
                                        .Action_UpdateProjectConfigs(newProjectConfigs);
                                    var result = MelreNixAppHelper.Instance.UpdateProjectConfigs3Async(
                                        newProjectConfigs,
                                        null, null, projectInfo.ProjectConfigGuid,
                                        projectInfo.ProjectConfigName,
                                        new List<string>
                                        {
                                            projectInfo.ProjectCookieGuid
                                        }, byWho).ConfigureAwait(false).GetAwaiter().GetResult();
                                    // A non-empty server result is merged back into the cache as
                                    // the updated config details.
                                    if (result != null && result.Any())
                                        SessionLightCacheSync.Instance.BasicCache
                                            .Action_AcquireUpdatedProjectConfigsDetails(result);

                                    // The RTF-reference "create new" flag is reset only after the
                                    // save, so the flag is in effect during the upload.
                                    if (projectInfo?.ProjectConfig?.ProjectSettingsDetail?.UserInteractionSettings != null)
                                    {
                                        projectInfo.ProjectConfig.ProjectSettingsDetail.UserInteractionSettings
                                            .CheckAndResetRTFRefCreateNewFlag();
                                    }
                                }
                                    break;
                                // Creates a new config holding the edit, named from the current
                                // config, and repoints every selected project at it.
                                case ProjectSettingsOverrideChoice.MakeNewConfig:
                                {
                                    stringBuilder.AppendLine("overrideChoice: OverrideSettings");
                                    var config = SessionLightCacheSync.Instance.BasicCache;
                                    var projSettingsDetailLocal =
                                        projSettingViewModel.ProjectSettingsDetail.DeepClone();
                                    // Unlike the UpdateConfig case, the parent here is the live
                                    // ProjectSettings rather than a clone.
                                    projSettingsDetailLocal.SetParentProjectSettings(
                                        projSettingViewModel.ProjectSettings);
                                    // The name comes from the current config name and the names
                                    // already in the cached config list. SoapCommonUtils sets the
                                    // exact scheme.
                                    var configName =
                                        SoapCommonUtils.AutoGenerateProjectConfigName(
                                            projectInfo.ProjectConfigName,
                                            config?.ProjectConfigList?.ToList());
                                    // The lock flag passed at creation is overwritten to false two
                                    // lines later, so the new config always starts unlocked.
                                    var newConf = config.Action_CreateNewProjectConfig(configName,
                                        projectInfo.ProjectConfig.IsLocked.GetValueOrDefault(false), false);

                                    newConf.ProjectSettingsDetail = ProjectSettingsDetailLocal.Convert(projSettingsDetailLocal);
                                    newConf.IsLocked = false;
                                    // If a project admin is logged in, that admin becomes the sole
                                    // config administrator, stamped with the current UTC time.
                                    if (SoapApplication.LicenseInfo?.IsProjectAdminLogged ?? false)
                                        newConf.ConfigAdministrators = new List<ProjectAdministrator>()
                                            {ProjectAdministrator.Create(SoapApplication.LicenseInfo.UserEmail, DateTime.UtcNow)};

                                    // RTF reference copies are created for the new config before
                                    // the scan. The scan logs any command whose MessageRtf,
                                    // RTFReference and Message are all empty.
                                    if (newConf != null && newConf.ProjectSettingsDetail != null && newConf.ProjectSettingsDetail.UserInteractionSettings!=null)
                                    {
                                        newConf.ProjectSettingsDetail.UserInteractionSettings.CheckAndCreateCopyOfRTFReference();

                                        try
                                        {
                                            if (newConf.ProjectSettingsDetail.UserInteractionSettings.PostableCommandSettings != null)
                                            {
                                                var bSettingsChanged = false;
                                                var sb = new StringBuilder();
                                                foreach (var settings in newConf.ProjectSettingsDetail.UserInteractionSettings.PostableCommandSettings)
                                                {
                                                    if (string.IsNullOrWhiteSpace(settings.MessageRtf) &&
                                                        settings.RTFReference == null &&
                                                        string.IsNullOrWhiteSpace(settings.Message))
                                                    {
                                                        sb.AppendLine($"PostableCommandSetting: {JsonConvert.SerializeObject(settings)}");
                                                        sb.AppendLine();
                                                        bSettingsChanged = true;
                                                        bRTFContainsError = true;
                                                    }
                                                }
                                                if (bSettingsChanged)
                                                {
                                                    stringBuilder.AppendLine(sb.ToString());
                                                    stringBuilder.AppendLine();
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }

                                    // Each selected project gets the new guid, name and config
                                    // object. Each one is also updated in the basic cache and
                                    // replaced in the session cache.
                                    foreach (var projInfo in selectedProjectsInfo)
                                    {
                                        projInfo.ProjectConfigGuid = newConf.ProjectConfigGuid;
                                        projInfo.ProjectConfigName = newConf.Name;
                                        projInfo.ProjectConfig = newConf;
                                        config.Action_Project_UpdateProjectConfig(projInfo, newConf);

                                        SessionLightCache.Instance.AddOrReplace_ProjectInfo(projInfo);
                                    }

                                    // When projectInfo is the instance held in the selection, this
                                    // adds newConf, which the loop just assigned.
                                    newProjectConfigs.Add(projectInfo.ProjectConfig);
                                    SessionLightCacheSync.Instance.BasicCache
                                        .Action_UpdateProjectConfigs(newProjectConfigs);

                                    // All selected cookies are sent, so the server links every
                                    // selected project to the new config in a single call.
                                    var projectCookies = selectedProjectsInfo.Select(x => x.ProjectCookieGuid).ToList();
                                    var result = MelreNixAppHelper.Instance.UpdateProjectConfigs3Async(
                                        newProjectConfigs,
                                        null, null, newConf.ProjectConfigGuid, newConf.Name,
                                        projectCookies, byWho).ConfigureAwait(false).GetAwaiter().GetResult();
                                    if (result != null && result.Any())
                                        SessionLightCacheSync.Instance.BasicCache
                                            .Action_AcquireUpdatedProjectConfigsDetails(result);

                                    if (projectInfo != null && projectInfo.ProjectConfig != null && 
                                        projectInfo.ProjectConfig.ProjectSettingsDetail != null && projectInfo.ProjectConfig.ProjectSettingsDetail.UserInteractionSettings != null)
                                    {
                                        projectInfo.ProjectConfig.ProjectSettingsDetail.UserInteractionSettings
                                            .CheckAndResetRTFRefCreateNewFlag();
                                    }

                                    // After the refresh, the view model's current config is
                                    // switched to the new one. This happens only when it held a
                                    // different, non-empty guid.
                                    projSettingViewModel.RefreshProjectConfig(selectedProjectsInfo);

                                    if (!string.IsNullOrWhiteSpace(projSettingViewModel?.CurrentProjectConfig?.ProjectConfigGuid) &&
                                        !string.Equals(projSettingViewModel.CurrentProjectConfig.ProjectConfigGuid, newConf.ProjectConfigGuid))
                                    {
                                        projSettingViewModel.CurrentProjectConfig = newConf;
                                    }
                                }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // There is no dialog on this path. If a latest config copy exists, the
                        // project has no settings of its own, and the restore was not a Reconnect,
                        // the edit is written into the config. Only the local cache is updated.
                        if (projSettingViewModel.LatestCopyOfConfig != null && !hasProjectSettingsDetail &&
                            projSettingViewModel.RestoreActionResult !=
                            RestoreCompanySettingsAction.Reconnect)

                        {
                            stringBuilder.AppendLine($"LatestCopyOfConfig: Not null, hasProjectSettingsDetail: False, RestoreActionResult: {projSettingViewModel.RestoreActionResult}");
                            var newProjectConfigs = new List<ProjectConfig>();
                            var projSettingsDetailLocal =
                                projSettingViewModel.ProjectSettingsDetail.DeepClone();
                            projSettingsDetailLocal.SetParentProjectSettings(
                                projSettingViewModel.ProjectSettings.DeepClone());

                            // The detail is written into the existing ProjectConfig first. If the
                            // edit then matches the config settings, LatestCopyOfConfig replaces
                            // ProjectConfig as is before it is queued.
                            projectInfo.ProjectConfig.ProjectSettingsDetail = ProjectSettingsDetailLocal.Convert(projSettingsDetailLocal);

                            if (projSettingViewModel.LatestCopyOfConfig != null && !projSettingViewModel.IsProjectSettingsDifferentThanProjectConfigSettings())
                                projectInfo.ProjectConfig = projSettingViewModel.LatestCopyOfConfig;

                            newProjectConfigs.Add(projectInfo.ProjectConfig);
                            
                            try
                            {
                                // Logs commands whose MessageRtf, RTFReference and Message are all
                                // empty. The data is left unchanged.
                                if (projectInfo?.ProjectConfig?.ProjectSettingsDetail?.UserInteractionSettings?.PostableCommandSettings != null)
                                {
                                    var bSettingsChanged = false;
                                    var sb = new StringBuilder();
                                    foreach (var settings in projectInfo.ProjectConfig.ProjectSettingsDetail.UserInteractionSettings.PostableCommandSettings)
                                    {
                                        if (string.IsNullOrWhiteSpace(settings.MessageRtf) &&
                                            settings.RTFReference == null &&
                                            string.IsNullOrWhiteSpace(settings.Message))
                                        {
                                            sb.AppendLine($"PostableCommandSetting: {JsonConvert.SerializeObject(settings)}");
                                            sb.AppendLine();
                                            bSettingsChanged = true;
                                            bRTFContainsError = true;
                                        }
                                    }
                                    if (bSettingsChanged)
                                    {
                                        stringBuilder.AppendLine(sb.ToString());
                                        stringBuilder.AppendLine();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                            SessionLightCacheSync.Instance.BasicCache.Action_UpdateProjectConfigs(newProjectConfigs);

                            if (projectInfo?.ProjectConfig?.ProjectSettingsDetail?.UserInteractionSettings != null)
                            {
                                projectInfo.ProjectConfig.ProjectSettingsDetail.UserInteractionSettings.CheckAndResetRTFRefCreateNewFlag();
                            }
                        }
                        else if (projSettingViewModel.RestoreActionResult ==
                            RestoreCompanySettingsAction.Reconnect ||
                            projSettingViewModel.IsProjectSettingsDifferentThanProjectConfigSettings() ||
                            hasForkedSettings)
                            bOverrideProjectSettings = true;
                    }
                }

                // The override path: settings are stored per project, then saved in batches.
                if (bOverrideProjectSettings)
                {
                    stringBuilder.AppendLine("overrideSettings: True");
                    foreach (var projInfo in selectedProjectsInfo)
                    {
                        // On the projects view, projects that had no settings detail before this
                        // update are recorded. They later get their own RTF reference copies.
                        if (isForProjectsViewModel)
                        {
                            if (projInfo.ProjectSettings == null || projInfo.ProjectSettings.ProjectSettingsDetail == null)
                                projectGuidsNotHavingForkedSettings.Add(projInfo.ProjectCookieGuid);
                        }
                        // Called per project before the batch save. The prepared settings are read
                        // from each entry of the selection.
                        SetUpdatedProjectSettingsFromSelectedProjectInfo(projInfo, projSettingViewModel,
                            projectsViewModel);
                    }

                    if (selectedProjectsInfo != null)
                    {
                        if (projSettingViewModel.IsProjectSettingsDirty)
                        {
                            // If the config changed and the edit matches it, the per-project
                            // details are cleared so the projects follow the config.
                            if (projSettingViewModel.IsConfigSelectionChangeForProject &&
                                !projSettingViewModel.IsProjectSettingsDifferentThanProjectConfigSettings())
                            {
                                selectedProjectsInfo.ForEach(x => { x.SetProjectSettingDetails(null); });
                            }
                            else if (projSettingViewModel.IsConfigSelectionChangeForProject)
                            {
                                // When the config changed and the edit differs, details are
                                // fetched for the current config if it is the default, or if it is
                                // not deleted and has detail. Otherwise an empty list is passed.
                                var projectConfigs = new List<ProjectConfig>();
                                if (projSettingViewModel.CurrentProjectConfig.IsDefault.GetValueOrDefault(false))
                                    projectConfigs.Add(projSettingViewModel.CurrentProjectConfig);
                                else if (!projSettingViewModel.CurrentProjectConfig.IsDeleted.GetValueOrDefault(false)
                                         && projSettingViewModel.CurrentProjectConfig.HasProjectSettingsDetail)
                                    projectConfigs = new List<ProjectConfig>
                                        {projSettingViewModel.CurrentProjectConfig};

                                SessionLightCacheSync.Instance.BasicCache
                                    .Action_AcquireProjectConfigsDetails(projectConfigs);
                            }


                            // Prepares each project's settings before the batch save.
                            foreach (var projInfo in selectedProjectsInfo)
                            {
                                if (isForProjectsViewModel)
                                {
                                    // Removes commands listed in dontShowAfterCommands from the
                                    // project's postable commands. For example, with ["X"] and
                                    // commands X and Y, only Y remains. A null list matches
                                    // nothing.
                                    var hasPostableCommandSetting =
                                        projInfo?.ProjectSettings?.UserInteractionSettings?.PostableCommandSettings
                                            ?.Any(x => dontShowAfterCommands?.Contains(x.CommandCode) ?? false);
                                    if (hasPostableCommandSetting.GetValueOrDefault() == true)
                                    {
                                        var commandsRemoved =
                                            projInfo.ProjectSettings?.UserInteractionSettings?.PostableCommandSettings
                                                ?.Where(y => dontShowAfterCommands?.Contains(y.CommandCode) ?? false);
                                        if (commandsRemoved != null && commandsRemoved.Any())
                                            projInfo.ProjectSettings.UserInteractionSettings.PostableCommandSettings
                                                .RemoveItems(commandsRemoved.ToList());
                                    }

                                    // Projects forked for the first time in this update get their
                                    // own copy of the RTF reference.
                                    if (projectGuidsNotHavingForkedSettings?.Contains(projInfo.ProjectCookieGuid) ==
                                        true)
                                    {
                                        if (projInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings !=
                                            null)
                                        {
                                            projInfo.ProjectSettings.ProjectSettingsDetail
                                                .UserInteractionSettings
                                                .CheckAndCreateCopyOfRTFReference();
                                        }
                                    }
                                }
                                else
                                {
                                    // Outside the projects view, the copy is made only when there
                                    // were no forked settings before.
                                    if (!hasForkedSettings)
                                    {
                                        if (projInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings != null)
                                        {
                                            projInfo.ProjectSettings.ProjectSettingsDetail.UserInteractionSettings
                                                .CheckAndCreateCopyOfRTFReference();
                                        }
                                    }
                                }

                                try
                                {
                                    // A per-project diagnostic scan. Its section starts with the
                                    // project's ids, and it lists commands whose MessageRtf,
                                    // RTFReference and Message are all empty.
                                    if (projInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings?.PostableCommandSettings != null)
                                    {
                                        {
                                            var bSettingsChanged = false;
                                            var sb = new StringBuilder();

                                            sb.AppendLine($"ProjectInfo: ProjectCookieGuid: {projInfo.ProjectCookieGuid}, ProjectName: {projInfo.ProjectName}, ProjectConfigGuid: {projInfo.ProjectConfigGuid}, ProjectConfigName: {projInfo.ProjectConfigName}");
                                            foreach (var settings in projInfo?.ProjectSettings?.ProjectSettingsDetail
                                                .UserInteractionSettings.PostableCommandSettings)
                                            {
                                                if (string.IsNullOrWhiteSpace(settings.MessageRtf) &&
                                                    settings.RTFReference == null &&
                                                    string.IsNullOrWhiteSpace(settings.Message))
                                                {
                                                    sb.AppendLine($"PostableCommandSetting: {JsonConvert.SerializeObject(settings)}");
                                                    sb.AppendLine();
                                                    bSettingsChanged = true;
                                                    bRTFContainsError = true;
                                                }
                                            }

                                            if (bSettingsChanged)
                                            {
                                                stringBuilder.AppendLine(sb.ToString());
                                                stringBuilder.AppendLine();
                                            }
                                        }
                                    }
                                    
                                }
                                catch (Exception ex)
                                {
                                }
                            }

                            // All prepared projects are saved together. The RTF-reference flags
                            // are reset only afterward, so they are in effect during the save.
                            UpdateProjectSettingsInBatches(selectedProjectsInfo);
                            foreach (var projInfo in selectedProjectsInfo)
                            {
                                if (projInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings != null)
                                {
                                    projInfo.ProjectSettings.ProjectSettingsDetail.UserInteractionSettings
                                        .CheckAndResetRTFRefCreateNewFlag();
                                }
                            }
                        }


                        if (projSettingViewModel.IsProjectSettingsDirty)
                        {
                            // This branch runs only for a dirty edit, so every override save
                            // revises all command bindings.
                            GuardianCommandIntervention.Instance.ReviseAllCommandBinding(true);
                        }
                        {
                            // The flags are compared as nullables, so a change from null to false
                            // counts. For example, prev null and saved false revises the sync
                            // bindings.
                            if (prevEnableSyncManagement !=
                                projectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings
                                    ?.EnableSyncManagement)
                                GuardianCommandIntervention.Instance.ReviseSyncCommandsBinding();

                            if (prevPromptUserForUnpinValue !=
                                projectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings
                                    ?.PromptUserForUnpin)
                                GuardianCommandIntervention.Instance.RevisePinUnpiCommandBinding();

                            // A change in either delete-related flag revises the delete command
                            // binding.
                            if (prevPromptUserForDeleteWithDependents !=
                                projectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings
                                    ?.PromptUserForDeleteWithDependents ||
                                prevNotifyForDeleteWithDependents !=
                                projectInfo?.ProjectSettings?.ProjectSettingsDetail?.UserInteractionSettings
                                    ?.IsNotifyOnDeleteWithDependents)
                                GuardianCommandIntervention.Instance.ReviseDeleteCommandBinding(true);

                            // On the projects view, each selected project raises a change for
                            // AppliedConfigName so the displayed config name updates.
                            if (isForProjectsViewModel) selectedProjectsInfo?.ForEach(x => { x.RefreshProperty("AppliedConfigName"); });

                            projSettingViewModel.RefreshProjectConfig(selectedProjectsInfo);
                        }
                    }
                }
                else
                {
                    // The non-override path: no per-project settings are written. Project config
                    // names are synced with the current config, and bindings are revised.
                    if (projSettingViewModel.IsProjectSettingsDirty)
                    {
                        if (projSettingViewModel.CurrentProjectConfig != null)
                        {
                            foreach (var projInfo in selectedProjectsInfo)
                            {
                                // For example, if a project holds guid G under the name "Old" and
                                // the current config G is named "New", the project's name becomes
                                // "New". Projects on other guids are unchanged.
                                if (string.Equals(projInfo.ProjectConfigGuid,
                                        projSettingViewModel.CurrentProjectConfig.ProjectConfigGuid) &&
                                    !string.Equals(projInfo.ProjectConfigName,
                                        projSettingViewModel.CurrentProjectConfig.Name))
                                    projInfo.ProjectConfigName = projSettingViewModel.CurrentProjectConfig.Name;

                                // Only the project open in the projects view is replaced in the
                                // session cache.
                                if (projectsViewModel != null && projectsViewModel.CurrentOpenProject != null && string.Equals(projectsViewModel.CurrentOpenProject.ProjectCookieGuid, projInfo.ProjectCookieGuid))
                                    SessionLightCache.Instance.AddOrReplace_ProjectInfo(projInfo);

                            }
                        }

                        ProjectHelper.RefreshProjectConfig(selectedProjectsInfo);
                        GuardianCommandIntervention.Instance.ReviseAllCommandBinding(true);
                    }
                }
            }
            else
            {
                // A clean edit still refreshes the config shown for the selection, for example
                // after a config pick without other changes.
                projSettingViewModel.RefreshProjectConfig(selectedProjectsInfo);
            }
            
            try
            {
                // The returned task is not awaited, so the method does not wait for the send, and
                // only exceptions thrown synchronously reach the catch.
                if (bRTFContainsError && stringBuilder.Length > 0)
                    MelreNixAppHelper.Instance.SendEmailForRTFReferenceAndMessageRTFNullAsync(stringBuilder.ToString(), "").ConfigureAwait(false);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
