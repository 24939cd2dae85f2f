/*
 * Handles Revit's document-opening event for a licensed session: it resets session caches and
 * label loading, reads basic file information from the path, and then runs up to three checks on
 * the opening: location, central file and version upgrade. Each check runs only for non-admin
 * users, or for admins when the workspace enables monitoring of all their commands, and only while
 * messages and prompts are active. Each check builds postable command settings and resolves an
 * intervention mode, then either records a monitor event or shows a prompt; a refusal cancels the
 * opening when Revit allows it. The location check sets IsFileOpenProtectionInvoked, which the
 * upgrade check reads so that an earlier watched opening is logged as completed before the upgrade
 * is watched. Afterwards the path is stored in OpeningDocumentInfos with the open time and whether
 * an upgrade is needed.
 */
#region Imports
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Newtonsoft.Json;
using Soap.Labels;
using Soap.License;
using Soap.Mapping;
using Soap.Models;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.Extensions;
using System.Linq.Expressions;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using System.Runtime.InteropServices;
using Soap.SyncTrafficManager.Managers;
using System.Dynamic;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.CSharp;
using Newtonsoft.Json.Linq;
using Autodesk.Revit.DB.Analysis;
using Newtonsoft.Json.Serialization;
using Autodesk.Revit.Exceptions;
using System.IO;
using Microsoft.Toolkit.Uwp.Notifications;
using Point = System.Drawing.Point;
using Line = Autodesk.Revit.DB.Line;
using Autodesk.Revit.DB.Lighting;
#endregion

namespace Soap.Revit.Applications
{
    /// <summary>
    /// The Guardian Revit addin
    /// </summary>
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// Intercepts a file opening in Revit
        /// </summary>
        /// <param name="sender">Revit Document</param>
        /// <param name="e">Revit Open Args</param>
        private void DocumentOpening(object sender, DocumentOpeningEventArgs e)
        {
            // The tracker entry ties every log line of this call together; ot.Forward() at the end
            // passes it on to the final sync log.
            Soap.Utils.OperationTracker ot = Soap.Utils.OperationTracker.NewEntry();
            // Declared outside the try so its value survives an exception and is stored in
            // OpeningDocumentInfos below; it stays false when basic file info could not be read or
            // the exception came before the version test.
            var isFileUpgradeRequired = false;

            try
            {
                // Returning here still runs the finally block, whose license test then logs
                // nothing, but it also skips everything after that block, so the path is not
                // recorded and the close-on-sync flag is not reset.
                if (!LicenseInfo_IsAuthorized)
                {
                    Soap.Utils.DiagnosticLogging.Instance.LogLicenseNotAuthorized("DocumentOpening()", ot);
                    return;
                }

                Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - DocumentOpening()", () => ot);
                ClientSyncManager.Instance.AddLog(ot, "---", "Entering - DocumentOpening");

                // Cache loading is started before any check, so it happens even when every
                // protection is switched off.
                SessionLightCache.Instance.InitBasicCacheLoading();

                // The label categories are reset first and the load task is then read into a
                // discard without being awaited, so the opening does not wait for labels here.
                LabelManagerHelper.Instance.ResetAndInitializeLazyAllProjectLabelCategories();
                var _ = LabelManagerHelper.Instance.LoadAllProjectLabelCategoriesTask;

                // Ensure that an appropriate wrench group is visible for the current license
                SetCommandButtonVisibilityForLicense();

                // Null is handled below; in that case the workshared test falls back to whether
                // the path is a cloud project, so a cloud path counts as workshared.
                var basicFileInfo = DocumentInformation.ExtractBasicFileInfo(e.PathName);

                bool isWorkshared = false;

                if (basicFileInfo != null) 
                { 
                    isWorkshared = basicFileInfo.IsWorkshared;
                }
                else
                {
                    isWorkshared = SoapCommonUtils.IsCloudProject(e.PathName);
                }

                // File opening protection
                var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                // Any missing link in the settings chain gives false, so admins are then exempt
                // from all three checks.
                bool enableCommandMonitoringForAdminFilter = workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.EnableMonitorAllCommandsForAdmin ?? false;

                // True when the path contains "detached.rvt", or when the path is null; for
                // example "C:\Jobs\tower_detached.rvt" gives true, and then all three checks are
                // skipped.
                bool isValidFile = e.PathName?.Contains("detached.rvt") ?? true;

                // Transmitted files are excluded from every check below.
                var isTranssmitted = RevitUtils.IsTransmitted(e.PathName);

                // user with admin privileges just doesn't have any criteria
                if (!LicenseInfo.HasAdminPriviledges || (LicenseInfo.HasAdminPriviledges && enableCommandMonitoringForAdminFilter)) 
                {

                    // The location check needs the workspace switch to be on; the two class flags
                    // tested below exclude central files being opened locally and files opened
                    // locally after being downloaded.
                    if (GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                    {
                        if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.EnableFileOpeningProtection ?? false)
                        {
                            if (!isValidFile && !isTranssmitted && !isCentralFileBeingOpnedLocally && !isFileBeingOpnedLocallyAfterDownloadingFromBim360)
                            {
                                // Cancellation or watching is done inside this call; nothing is
                                // returned to this method.
                                Perform_FileOpeningProtection(workspaceInfo, isWorkshared, e);
                            }
                        }
                    }
                }

                // User with admin privileges just doesn't have any criteria
                if (!LicenseInfo.HasAdminPriviledges || (LicenseInfo.HasAdminPriviledges && enableCommandMonitoringForAdminFilter)) 
                {
                    if (GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                    {
                        if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.EnableOpenCentralFileProtection ?? false)
                        {
                            // Only a path that the utility reports as a central model is
                            // considered, with the same local-opening and detached exclusions as
                            // above.
                            if (RevitUtils.IsCentralModel(e.PathName) && !isCentralFileBeingOpnedLocally && !isValidFile)
                            {
                                // Paths containing the current Revit user name are skipped; since
                                // the test is != true, a null path also passes it, but
                                // workspaceInfo must be non-null.
                                if (e.PathName?.Contains(LicenseInfo.RevitUserName) != true && workspaceInfo != null && !isTranssmitted && !isFileBeingOpnedLocallyAfterDownloadingFromBim360)
                                {
                                    Perform_OpeningCentralFileProtection(workspaceInfo, e);
                                }
                            }
                        }
                    }
                }


                // User with admin privileges just doesn't have any criteria
                if (basicFileInfo != null && !basicFileInfo.IsSavedInCurrentVersion && !basicFileInfo.IsSavedInLaterVersion)
                {
                    // Saved in neither the current nor a later version means an older version; the
                    // flag is set here even when the user is exempt or the upgrade protection is
                    // off, so the later handling still knows an upgrade happened.
                    isFileUpgradeRequired = true;
                    
                    if (!LicenseInfo.HasAdminPriviledges || (LicenseInfo.HasAdminPriviledges && enableCommandMonitoringForAdminFilter)) 
                    {
                        if (GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                        {
                            if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.EnableUpgradeRevitFileProtection ?? false)
                            {
                                if (!isValidFile && !isTranssmitted && !isCentralFileBeingOpnedLocally && !isFileBeingOpnedLocallyAfterDownloadingFromBim360)
                                {
                                    // basicFileInfo is known to be non-null here, which
                                    // Perform_UpgradeRevitFileProtection relies on when it reads
                                    // IsWorkshared.
                                    Perform_UpgradeRevitFileProtection(workspaceInfo, basicFileInfo, e);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed, so Revit goes on opening the file and the
                // recording below still runs.
                Soap.Utils.DiagnosticLogging.Instance.LogException(exc);
                Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => "Handled Error: " + exc.AllDetails(), () => ot);
            }
            finally
            {
                if (LicenseInfo_IsAuthorized)
                {
                    Soap.Utils.DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - DocumentOpening()", () => ot);
                    ClientSyncManager.Instance.AddLog(ot, "---", "Exiting - DocumentOpening");
                }
            }

            // Record the document path for special treatment later on in DocumentOpened
            if (LicenseInfo == null || LicenseInfo_IsAuthorized)
            {
                // Only family, template and project documents are recorded; a null LicenseInfo
                // also passes the test above. The key is the path, so reopening the same path
                // overwrites the earlier entry.
                if (e.DocumentType == DocumentType.Family || e.DocumentType == DocumentType.Template || e.DocumentType == DocumentType.Project)
                {
                    OpeningDocumentInfos[e.PathName] = new Tuple<DateTime, bool>(DateTime.Now, isFileUpgradeRequired);
                }
            }

            // The close-on-sync flag is cleared on every opening that reaches this point, and the
            // new value is written to the sync log.
            Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH = false;
            ClientSyncManager.Instance.AddLog(ot.Forward(), "SoapApp", $"DocumentOpening() - IS_CLOSE_ON_SYNC_OPERATION_FINISH: {Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH}");
        }

        /// <summary>
        /// Perform file opening protection
        /// </summary>
        /// <param name="workspaceInfo">Workspace Information</param>
        /// <param name="isDocumentWorkshared">Whether the document is workshared</param>
        /// <param name="e">Document Opening Event Args</param>
        private void Perform_FileOpeningProtection(WorkspaceInfo workspaceInfo, bool isDocumentWorkshared, DocumentOpeningEventArgs e)
        {
            bool matchesRuleType = false;
            // The message is the same for every file kind; only the rule lookup differs.
            string message = Soap.Properties.Resources.CommandInterventionMessage_opening_a_project_from_a_non_approved_location;

            bool forFamily = false;
            bool forTemplate = false;
            bool forNonWorkshared = false;

            // The else-if chain takes the first setup that exists and matches the document type,
            // testing family, then template, then non-workshared project, then workshared project.
            if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.FileOpeningProtectionSetup?.FamilyProtectionSetup != null && e.DocumentType == DocumentType.Family)
            {
                matchesRuleType = true;
                forFamily = true;
            }
            else if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.FileOpeningProtectionSetup?.TemplateProtectionSetup != null && e.DocumentType == DocumentType.Template)
            {
                matchesRuleType = true;
                forTemplate = true;
            }
            else if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.FileOpeningProtectionSetup?.NonWorksharedProtectionSetup != null && e.DocumentType == DocumentType.Project && !isDocumentWorkshared)
            {
                matchesRuleType = true;
                // This branch leaves forNonWorkshared false and the workshared branch below sets
                // it true, so the value passed to the rule evaluation is true only for workshared
                // projects.
                forNonWorkshared = false;
            }
            else if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.FileOpeningProtectionSetup?.WorksharedProtectionSetup != null && e.DocumentType == DocumentType.Project && isDocumentWorkshared)
            {
                matchesRuleType = true;
                forNonWorkshared = true;
            }

            // When no setup matches the document type, the method does nothing and the opening
            // proceeds.
            if (matchesRuleType)
            {
                if (workspaceInfo != null)
                {
                    // The rules are given the file kind and path. A null result means the path
                    // passes an approved location rule, and the opening goes ahead untouched.
                    var matchingSetting = workspaceInfo?.EvaluateRulesForFileOpening(forFamily, forTemplate, forNonWorkshared, e.PathName);

                    if (matchingSetting != null)
                    {
                        // The matched rule setting is wrapped in postable command settings so the
                        // shared intervention machinery can resolve its mode and show the message.
                        PostableCommandSettings postableCommandSettings = PostableCommandSettings.CreateFileOpenProtection(null, matchingSetting);
                        postableCommandSettings.CommandInterventionMessage = message;

                        var completeInterventionType = GuardianCommandIntervention.GetInterventionMode(postableCommandSettings.GetEffectiveModeType(null));

                        // In Monitor mode the opening is never blocked: the event is recorded with
                        // the file path and the email choice from the rule, and the flag marks
                        // that a watch is active.
                        if (completeInterventionType == InterventionModeType.Monitor)
                        {
                            bool sendEmail = matchingSetting?.SendEmail ?? false;
                            CommandMonitor.Instance.WatchFor(null, postableCommandSettings);
                            CommandMonitor.Instance.UpdateIntermediateUserEventInfo(string.Empty, Soap.Properties.Resources.DialogValue_ActivityInterventionMode_Monitor, sendEmail, string.Empty, string.Empty, string.Empty, null, completeInterventionType, e?.PathName);
                            IsFileOpenProtectionInvoked = true;

                        }
                        else
                        {
                            // The path is stored on the event data before the prompt, so the
                            // prompt and any later log have it.
                            CommandMonitor.Instance.UserEventData.FilePath = e?.PathName;

                            // A true result means the user may go ahead and the opening is
                            // watched; on false the flag is cleared and the opening is cancelled,
                            // but if Revit marks it non-cancellable the file opens without being
                            // watched.
                            if (ShowGuardianInterventionForFileOpeningProtection(postableCommandSettings))
                            {                               
                                CommandMonitor.Instance.WatchFor(null, postableCommandSettings);
                                IsFileOpenProtectionInvoked = true;
                            }
                            else
                            {
                                IsFileOpenProtectionInvoked = false;
                                if (e.Cancellable)
                                {
                                    e.Cancel();
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Method for to collet the file opening information.
        /// </summary>
        /// <param name="fileName">Name of the file</param>
        private void FileOpening_LogAsCompleted(string fileName)
        {
            // The project name is set only when event data exists; the completed command is then
            // logged before the watch is reset, so the log still sees the watched settings.
            if (CommandMonitor.Instance.UserEventData != null)
            {
                CommandMonitor.Instance.UserEventData.ProjectName = fileName;
            }
            CommandMonitor.Instance.LogCompletedCommand();
            CommandMonitor.Instance.ResetWatch();
        }


        /// <summary>
        /// Perform open central file protection
        /// </summary>
        /// <param name="workspaceInfo">Workspace Information</param>
        /// <param name="e">Document Opening Event Args</param>
        private void Perform_OpeningCentralFileProtection(WorkspaceInfo workspaceInfo, DocumentOpeningEventArgs e)
        {
            // The central-file settings come straight from the workspace's custom interaction
            // settings, with no per-path rule evaluation as in the location check.
            PostableCommandSettings postableCommandSettings = PostableCommandSettings.CreateOpenCentralFileProtection(null, workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings);

            postableCommandSettings.CommandInterventionMessage = "Opening a central file:";
            var completeInterventionType = GuardianCommandIntervention.GetInterventionMode(postableCommandSettings.GetEffectiveModeType(null));

            // Monitor mode records the event with the path and the central-file email setting, and
            // lets the opening continue.
            if (completeInterventionType == InterventionModeType.Monitor)
            {
                bool sendEmail = workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.OpenCentralFileProtectionSetting?.SendEmail ?? false;
                CommandMonitor.Instance.WatchFor(null, postableCommandSettings);
                CommandMonitor.Instance.UpdateIntermediateUserEventInfo(string.Empty, Soap.Properties.Resources.DialogValue_ActivityInterventionMode_Monitor, sendEmail, string.Empty, string.Empty, string.Empty, null, completeInterventionType, e?.PathName);
            }
            else
            {
                CommandMonitor.Instance.UserEventData.FilePath = e?.PathName;

                // A refusal cancels the opening and returns early, which leaves
                // IsProjectRegistered untouched; if the event cannot be cancelled, control falls
                // through.
                if (ShowGuardianInterventionForOpenCentralFileProtection(null, postableCommandSettings))
                {
                    CommandMonitor.Instance.WatchFor(null, postableCommandSettings);
                }
                else
                {
                    if (e.Cancellable)
                    {
                        e.Cancel();
                        return;
                    }
                }
            }

            // Reached after monitoring, after the user accepts, or after a refusal that could not
            // cancel the opening.
            CommandMonitor.Instance.IsProjectRegistered = false;
        }

        /// <summary>
        /// Perform upgrade Revit file protection
        /// </summary>
        /// <param name="workspaceInfo">Workspace Information</param>
        /// <param name="basicFileInfo">Basic file information</param>
        /// <param name="e">Document Opening Event Args</param>
        private void Perform_UpgradeRevitFileProtection(WorkspaceInfo workspaceInfo, BasicFileInfo basicFileInfo, DocumentOpeningEventArgs e)
        {
            // Every matching branch sets the same message, so message is empty only when no branch
            // matches and nothing is shown.
            bool matchesRuleType = false;
            string message = string.Empty;

            if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.UpgradeRevitFileProtectionSetting?.ProtectionFileType?.ForFamily == true && e.DocumentType == DocumentType.Family)
            {
                matchesRuleType = true;
                message = "Upgrading files:";
            }
            else if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.UpgradeRevitFileProtectionSetting?.ProtectionFileType?.ForTemplate == true && e.DocumentType == DocumentType.Template)
            {
                matchesRuleType = true;
                message = "Upgrading files:";
            }
            else if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.UpgradeRevitFileProtectionSetting?.ProtectionFileType?.ForNonWorkshared == true && e.DocumentType == DocumentType.Project && basicFileInfo.IsWorkshared == false)
            {
                matchesRuleType = true;
                message = "Upgrading files:";
            }
            else if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.UpgradeRevitFileProtectionSetting?.ProtectionFileType?.ForWorkshared == true && e.DocumentType == DocumentType.Project && basicFileInfo.IsWorkshared == true)
            {
                if (basicFileInfo.IsWorkshared)
                {
                    // A detached workshared path, or a false isValidForUpgradeProtection field,
                    // ends the method with no intervention.
                    if (e.PathName?.Contains("detached.rvt") == true || isValidForUpgradeProtection == false)
                    {
                        matchesRuleType = false;
                        return;
                    }
                }

                matchesRuleType = true;
                message = "Upgrading files:";
            }

            if (matchesRuleType)
            {
                if (workspaceInfo != null)
                {

                    // A watch left by the location check is logged as completed under the file
                    // name and the flag is cleared, so the upgrade watch below starts from a reset
                    // monitor.
                    if (IsFileOpenProtectionInvoked)
                    {
                        // The name is taken after the last backslash, e.g. "C:\Jobs\a.rvt" gives
                        // "a.rvt"; with no backslash LastIndexOf gives -1, so the whole path is
                        // used.
                        string fileName = e.PathName.Substring(e.PathName.LastIndexOf("\\") + 1);
                        FileOpening_LogAsCompleted(fileName);
                        IsFileOpenProtectionInvoked = false;
                    }
                    PostableCommandSettings postableCommandSettings = PostableCommandSettings.CreateUpgradeProtection(null, workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings);
                    postableCommandSettings.CommandInterventionMessage = message;

                    var completeInterventionType = GuardianCommandIntervention.GetInterventionMode(postableCommandSettings.GetEffectiveModeType(null));

                    if (completeInterventionType == InterventionModeType.Monitor)
                    {
                        bool sendEmail = workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.UpgradeRevitFileProtectionSetting?.SendEmail ?? false;
                        CommandMonitor.Instance.WatchFor(null, postableCommandSettings);
                        // Unlike the other two checks, no file path is passed to the event info
                        // here.
                        CommandMonitor.Instance.UpdateIntermediateUserEventInfo(string.Empty, Soap.Properties.Resources.DialogValue_ActivityInterventionMode_Monitor, sendEmail, string.Empty, string.Empty, string.Empty, null, completeInterventionType, null);
                    }
                    else
                    {
                        if (ShowGuardianInterventionForUpgradeProtection(null, postableCommandSettings))
                        {
                            CommandMonitor.Instance.WatchFor(null, postableCommandSettings);
                        }
                        else
                        {
                            // As in the central-file check, a cancelled opening returns before
                            // IsProjectRegistered is cleared; a non-cancellable refusal falls
                            // through to it.
                            if (e.Cancellable)
                            {
                                e.Cancel();
                                return;
                            }
                        }
                    }
                    CommandMonitor.Instance.IsProjectRegistered = false;
                }
            }
        }
    }
}
