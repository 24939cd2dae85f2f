using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.License;
using Soap.License.Login;
using Soap.Messaging;
using Soap.Models;
using Soap.ProjectCentral;
using Soap.Properties;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using Soap.WorksetManager;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Application = Autodesk.Revit.ApplicationServices.Application;
using ProjectInfo = Soap.Models.ProjectInfo;
using WindowsMouseInput = System.Windows.Input.Mouse;
using WpfApplication = System.Windows.Application;
using WpfThreadPriority = System.Windows.Threading.DispatcherPriority;
using Autodesk.Revit.ApplicationServices;
using Newtonsoft.Json.Serialization;
using System.ComponentModel;
using System.Text.Json;
using System.Text.Json.Serialization;
using AdWindows = Autodesk.Windows;
using Soap.SessionCaching;
using Soap.ProtectedPins;
using Soap.CloudProperties;
using Soap.Mapping;
using Soap.Labels;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : Autodesk.Revit.UI.IExternalApplication
    {
        private void DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            // Looked up before the try block so the finally block can still remove the entry.
            // Because of the null-conditional call the result is a nullable pair. It is null only
            // when OpeningDocumentInfos is null. When no key matches the path, it holds a default
            // pair with a null Key.
            var openDocumentInfo = OpeningDocumentInfos?.FirstOrDefault(x =>
                              string.Equals((e as RevitAPIPostDocEventArgs)?.Document?.PathName, x.Key));
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    // When unlicensed, all pending open records are dropped at once rather than
                    // just this document's.
                    OpeningDocumentInfos?.Clear();
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(DocumentOpened)}()", ot);
                    return;
                }

                // Skip event handling for incorrect opening
                if (e.Status != RevitAPIEventStatus.Succeeded)
                {
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - DocumentOpened()", () => ot);
                ClientSyncManager.Instance.AddLog(ot, "---", "Entering - DocumentOpened");

                if (!e.IsValidObject)
                    return;
                if (!(e.Document?.IsValidObject ?? false) || e.Status != RevitAPIEventStatus.Succeeded)
                    return;

                // Clears the local-open flags once an open has completed, so the next open event
                // starts from a clean state.
                if (isCentralFileBeingOpnedLocally)
                {
                    isCentralFileBeingOpnedLocally = false;
                }
                isFileBeingOpnedLocallyAfterDownloadingFromBim360 = false;
                isValidForUpgradeProtection = null;
                // Must be set before the registration checks that follow. It is reset to false in
                // the finally block.
                SkipRegistration = CheckPathFor_ToIgnoreList(e.Document.PathName);

                ValidateGuardianStateAndVerifyDocument(e.Document, true);

                var projectGuid = e.Document.GetSoapDocumentCookie();

                // When a matching open record exists, the session gets the time from its recorded
                // start to now in milliseconds, plus its second item. A start at 10:00:00.000
                // handled at 10:00:12.500 gives 12500. Without a record, both values are passed as
                // null.
                var projectSession = openDocumentInfo == null || openDocumentInfo.Value.Value == null
                          ? RevitSessionLocal.Instance.UserSession.AddProjectSession(LicenseInfo.CompanyId, projectGuid, null, null)
                          : RevitSessionLocal.Instance.UserSession.AddProjectSession(LicenseInfo.CompanyId, projectGuid, (DateTime.Now - openDocumentInfo.Value.Value.Item1).TotalMilliseconds, openDocumentInfo.Value.Value.Item2);

                ClientSyncManager.Instance.AddLog(ot, "---", $"DocumentOpened, projectSession: {projectSession?.ProjectSessionGuid}, openDocumentInfo.HasValue: {openDocumentInfo.HasValue}");

                // All project-specific work below runs only for documents that carry a project
                // cookie. Unregistered documents only get the button visibility update.
                if (!string.IsNullOrEmpty(projectGuid))
                {
                    ClientSyncManager.Instance.AddLog(ot, nameof(DocumentOpened), "DocumentOpened - projectGuid: " + projectGuid);

                    CommandMonitor.Instance.IsProjectRegistered = true;

                    EnsureDocumentInProjectInfo(e.Document);

                    // Trigger loading cached data for registered project (does not effect non-registered projects)
                    var projectInfo = SessionLightCache.Instance.GetProjectInfo(projectGuid, true, nameof(DocumentOpened));

                    // File size is only acquired for an active project that has been saved before
                    // and while a user session exists.
                    if (projectInfo != null && projectInfo.IsActive == true && projectInfo.ProjectLastSavedDate.HasValue && RevitSessionLocal.Instance.UserSession != null)
                    {
                        RevitSessionLocal.Instance.UserSession.AcquireProjectFileSize(e.Document, LicenseInfo.CompanyId, projectGuid);
                    }
                    ProjectSettings.Perform_GetProjectSettings(projectInfo);

                    ProjectSettings.Perform_GetProjectConfig(projectInfo, true);

                    WorksetManagerHelper.ShowSetActiveWorksetView(e.Document);

                    CloudPropertyHelper.AutoLinkIdenticalAndUpdateSyncedPerSetting(e.Document, projectGuid);

                    // Prepare ID Dictionary
                    RevitSessionLocal.Instance.PrepareIDDictionaryAsync(e.Document, projectGuid, true).ConfigureAwait(false);

                    // Load Parameter Prompt previous settings
                    LoadParameterPromptSettings(e.Document, projectGuid);

                    EnsureAdminToProject(projectInfo, false);

                    // Prepare Family Data
                    RevitSessionLocal.Instance.PopulateFamilyAndTypeIdDictionary(e.Document, projectGuid, false);


                    // Prepare Warnings
                    RevitSessionLocal.Instance.PopulateWarnings(e.Document, projectGuid);

                    if (e.Document.IsWorkshared)
                    {
                        Global.SUPPRESS_WORKSET_DIALOG_ON_WORKSHARING_ENABLEING = false;
                        ExecuteUpdaterTriggers(e.Document);
                    }

                    EnsureCorrectRegistrationSettingPushButton(e.Document);

                    OpenProjectCentralForFirstProject(sender);

                    if (ProjectCentralViewModel.IsProjectInsightOpen)
                    {
                        ProjectCentralViewModel.Instance.ChangeDocumentAsync(ActiveViewDocument);
                    }

                    // Always true here, because the enclosing block already requires a non-empty
                    // projectGuid.
                    if (!string.IsNullOrEmpty(projectGuid))
                    {
                        var userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectGuid, true);
                        // Sync Management
                        if (e.Document.IsWorkshared && !e.Document.IsDetached && userInteractionSettings?.EnableSyncManagement == true)
                        {
                            ClientSyncManager.Instance.AddLog(ot, nameof(DocumentOpened), "ProjectGuid: " + projectInfo.ProjectCookieGuid + ", " + projectInfo.ProjectName);
                            // Blocks this event handler until the workshared session has started.
                            // The unread message dialog further down depends on that.
                            ClientSyncManager.Instance.WorksharedSessionStarted(ot.Forward(), e.Document, projectInfo).ConfigureAwait(false).GetAwaiter().GetResult();
                        }
                        else
                        {
                            ClientSyncManager.Instance.AddLog(ot, nameof(DocumentOpened), $"Not starting workshared session: isWorkshared: {e.Document.IsWorkshared}, EnableSyncManagement: {userInteractionSettings?.EnableSyncManagement ?? false}");
                        }

                        if (userInteractionSettings?.PinProtectionSettings?.RepinProtectedElementsWhenOpeningProjects == true)
                        {
                            // Repin Protected Pins
                            RepinProtectedElements(e.Document);
                        }


                    }


                    // Must stay after WorksharedSessionStarted. The method returns early when
                    // projectInfo is null, so no subscription or dialog happens then.
                    ShowUnreadMessageCountDialog(projectInfo, ot);

                    // Waits for the lazily loaded label categories before reading the project
                    // information labels that rely on them.
                    LabelManagerHelper.Instance.LazyAllProjectLabelCategories.Value.GetAwaiter().GetResult();
                    var projectInfoLabelCategories = LabelManagerHelper.Instance.GetProjectInformationLabels(e.Document);
                    // Labels are saved only when at least one is found, which avoids an empty save
                    // request.
                    if (projectInfoLabelCategories != null && projectInfoLabelCategories.Any())
                    {
                        LabelManagerHelper.Instance.SaveSharedParameterProjectLabelsAsync(projectGuid, projectInfoLabelCategories).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                }

                SetCommandButtonVisibilityForLicense();
            }
            catch (Exception ex)
            {
                ClientSyncManager.Instance.AddLog(ot, nameof(DocumentOpened), "Exception: " + ex.AllDetails());
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                // Runs on every exit path, including the unauthorized and failed-status returns.
                // The flags and the pending open record are therefore never carried over to the
                // next document.
                Global.IS_CHANGE_NOT_SAVED_DIALOG_APPEAR = false;
                SkipRegistration = false;
                // A Key of null means either the default pair from an empty match or no entry at
                // all, so nothing is removed.
                if (openDocumentInfo.HasValue && openDocumentInfo.Value.Key != null)
                {
                    OpeningDocumentInfos.Remove(openDocumentInfo.Value.Key);
                }

                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - DocumentOpened()", () => ot);
                    ClientSyncManager.Instance.AddLog(ot, nameof(DocumentOpened), $"Exiting - DocumentOpened");
                }
            }
        }

        /// <summary>
        /// Collects unpinned protected elements first, then pins them all in one transaction. No
        /// transaction is opened when every element is already pinned or missing. Any failure is
        /// logged and not rethrown, so opening continues.
        /// </summary>
        private void RepinProtectedElements(Document document)
        {
            try
            {
                var protectedPins = PinExtensibleStorageHelper.GetProtectedPinInfoFromDocument(document);
                if (protectedPins != null && protectedPins.Any())
                {
                    var elementsNotPinned = new List<Element>();
                    foreach (var protectedPin in protectedPins)
                    {
                        var element = document.GetElement(protectedPin.ElementGuid);
                        // Protected entries whose element no longer exists in the document are
                        // skipped.
                        if (element != null)
                        {
                            if (!element.Pinned)
                            {
                                elementsNotPinned.Add(element);
                            }
                        }
                    }

                    if (elementsNotPinned != null && elementsNotPinned.Any())
                    {
                        using (var transaction = new Transaction(document))
                        {
                            transaction.Start(Resources.Guardian_Transaction_PinProtection);
                            foreach (var element in elementsNotPinned)
                            {
                                element.Pinned = true;
                            }
                            transaction.Commit();
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        public void ShowUnreadMessageCountDialog(ProjectInfo openedProject, OperationTracker ot)
        {
            // Check Unread Messages
            // Call after WorksharedSessionStarted
            if (openedProject == null) return;

            SubscribeSignalRForMessaging(openedProject, ot);
            // Show message dialog
            MessageManager.Instance.ShowUnreadMessageCountDialog(MessageTargetType.Project, openedProject);
        }

        /// <summary>
        /// Subscribes to group broadcasts only when the project has a non-blank group guid. It
        /// always subscribes to project broadcasts.
        /// </summary>
        private static void SubscribeSignalRForMessaging(ProjectInfo openedProject, OperationTracker ot)
        {
            string groupGuid = null;
            var projectGuid = openedProject.ProjectCookieGuid;

            if (openedProject.HasGroupInfo)
            {
                groupGuid = openedProject.GroupInfo.GroupGuid;
            }

            if (!string.IsNullOrWhiteSpace(groupGuid))
            {
                MessageManager.Instance.SubscribeSignalRForBroadcastMessages(LicenseInfo.CompanyId, MessageTargetType.ProjectGroup, groupGuid, ot.Forward());
            }

            MessageManager.Instance.SubscribeSignalRForBroadcastMessages(LicenseInfo.CompanyId, MessageTargetType.Project, projectGuid, ot.Forward());
        }

        /// <summary>
        /// This function opens project central automatically for the first project.
        /// </summary>
        /// <param name="sender"></param>
        private static void OpenProjectCentralForFirstProject(object sender)
        {
            // Auto-open happens at most once per session and only when the sender is the Revit
            // Application.
            if (UserProfileSetting.Instance.OpenProjectCentralOnFirstProject == true)
            {
                if (ProjectCentralViewModel.ProjectInsightAutoOpenedOnce == false)
                {
                    var app = sender as Application;
                    if (app != null)
                    {
                        Revit.Commands.ProjectCentralCommand.ExecuteProjectCentralCommand(new UIApplication(app), false);
                        // Set only after the command ran, so a failed attempt leaves the next open
                        // free to try again.
                        ProjectCentralViewModel.ProjectInsightAutoOpenedOnce = true;
                    }
                }
            }
        }

        private static void LoadParameterPromptSettings(Document document, string projectGuid)
        {
            var paramSetting = Tools.ParameterPrompt.ParameterPromptExtensibleStorage.GetParameterSelectionSettings(document);

            if (paramSetting != null)
            {
                RevitSessionLocal.Instance.SetParamSelectionForDocument(document, projectGuid, paramSetting.ParameterList);
            }
        }

        /// <summary>
        /// Only users with admin privileges and a project whose settings are a ProjectSettings
        /// instance are added. The add is started and not awaited.
        /// </summary>
        public static void EnsureAdminToProject(ProjectInfo projectInfo, bool skipRequestToServer)
        {
            if (LicenseInfo?.HasAdminPriviledges == true)
            {
                if (projectInfo?.ProjectSettings is ProjectSettings projectSettings)
                {
                    ProjectAdministrator projectAdministrator = ProjectAdministrator.CreateNewFromCurrent();

                    if (projectAdministrator != null)
                    {
                        projectSettings.EnsureAdminInProjectSettingsAsync(projectAdministrator, skipRequestToServer).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// async void event handler. Every failure after the first await must be caught by the try
        /// block here, since no caller can observe it.
        /// </summary>
        private async void DocumentSaved(object sender, DocumentSavedEventArgs e)
        {
            // These checks come before the tracker is created, so invalid events produce no log
            // entries.
            if (e.IsValidObject == false) return;
            if (e.Document?.IsValidObject != true) return;

            OperationTracker ot = OperationTracker.NewEntry();

            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(DocumentSaved)}", () => ot);
                ClientSyncManager.Instance.AddLog(ot, "---", $"Entering - {nameof(DocumentSaved)}");

                var document = e.Document;

                // A license outside its period stops all save processing, after an expiry message
                // when tooling validation also fails.
                if (LicenseInfo?.IsInPeriod != true)
                {
                    DiagnosticLogging.Instance.LogMessageIfEnabled(nameof(DocumentSaved), ot, $"License check failed, trying to start LicenseWatcher", OperationType.LicenseEnded);

                    var isLicenseValidForTooling = LicenseUtilities.ValidateLicense();
                    if (!isLicenseValidForTooling)
                    {
                        bool isLicenseEnded = MessageBox.Show(Global.MainRevitWindow(), Soap.Localization.Strings.Dialog_LicenseExpired_Msg, Soap.Localization.Strings.Dialog_LicenseExpired_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation) == MessageBoxResult.OK;
                    }
                    return;
                }

                // The sentinel cookie marks a project that was unregistered, so nothing is tracked
                // for it.
                if (document.GetSoapDocumentCookie() == SoapGuardianProperties.CookieNotAvailable)
                {
                    // Project was unregistered, skip
                    return;
                }

                // Guardian projects settings not created yet and message not show yet
                var projectGuid = document.GetSoapDocumentCookie();
                // An empty cookie on a document that already has a partition guid is treated as a
                // save of an unregistered project and skipped.
                if (string.IsNullOrEmpty(projectGuid))
                {
                    // save after unregistered project is saved (by saveas that should be)
                    Guid guid;
                    if (document.TryGetPartitionGuid(out guid))
                    {
                        return;
                    }
                }

                CommandMonitor.Instance.UpdateSavedTime();
                var openedProject = EnsureDocumentInProjectInfo(document);

                var isParameterConflictProtectionEnabled = RevitSessionLocal.Instance.UserSession.CompanyState?.Profile?.IsParameterConflictProtectionEnabled ?? false;
                if (isParameterConflictProtectionEnabled)
                {
                    // Conflict checks apply to workshared documents, or to non-workshared linked
                    // documents, but never to family documents.
                    if ((document.IsWorkshared || (!document.IsWorkshared && document.IsLinked)) && !document.IsFamilyDocument)
                    {
                        var paramMultipleValues = RevitUtils.GetMultipleValuedParameter(document);
                        if (paramMultipleValues != null && paramMultipleValues.Any())
                        {
                            if (document.IsDetached)
                            {
                                var message = String.Format(Resources.Warning_ParameterConflictMulValues, paramMultipleValues.Count(), String.Join(", ", paramMultipleValues.Select(x => x.Value).Distinct()));
                                MessageBoxResult resultDlg = MessageBox.Show(message, String.Format(Resources.ModelWarnings_ProtectionDialogTitle, document.Title), MessageBoxButton.OK, MessageBoxImage.Warning);
                                if (resultDlg == MessageBoxResult.Yes)
                                {
                                    var uiDocument = Global.GuardianUiApp.ActiveUIDocument;
                                    if (uiDocument != null)
                                    {
                                        var selectedElementIds = paramMultipleValues.Select(x => x.ElementId).ToList();
                                        if (selectedElementIds != null && selectedElementIds.Any())
                                        {
                                            uiDocument.Selection.SetElementIds(selectedElementIds);
                                        }
                                    }
                                    return;
                                }
                            }
                            else
                            {
                                // Keeps only conflicts whose target document can be found, and
                                // only while the saved document holds stored alignment conflicts.
                                var targetDocumentsWithProtection = paramMultipleValues // Get Elements from Parameter Conflicts dictionary
                                                                .Select(pmp => RevitUtils.FindDocument(document, pmp))
                                                                .Where(targetDocument =>
                                                                targetDocument != null &&
                                                                (Soap.Tools.AlignProperty.Helper.AlignPropertyConflictsExtensibleStorage.GetConflictsFromDocument(document)?.Any() ?? false)
                                                                )
                                                                .ToList();

                                if (targetDocumentsWithProtection.Any())
                                {
                                    var documentNamesWithProtectionString = String.Join(", ", targetDocumentsWithProtection.Select(x => x.ToDocument.Title));
                                    var message = String.Format(Resources.Warning_ParameterConflictMulValues, paramMultipleValues.Count(), String.Join(", ", paramMultipleValues.Select(x => x.Value).Distinct()));
                                    MessageBoxResult resultDlg = MessageBox.Show(message, String.Format(Resources.ModelWarnings_ProtectionDialogTitle, String.Join(", ", documentNamesWithProtectionString), document.Title), MessageBoxButton.OK, MessageBoxImage.Warning);
                                    if (resultDlg == MessageBoxResult.Yes)
                                    {
                                        var uiDocument = Global.GuardianUiApp.ActiveUIDocument;
                                        if (uiDocument != null)
                                        {
                                            var selectedElementIds = paramMultipleValues.Select(x => x.ElementId).ToList();
                                            if (selectedElementIds != null && selectedElementIds.Any())
                                            {
                                                uiDocument.Selection.SetElementIds(selectedElementIds);
                                            }
                                        }
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }

                // Loaded without the flag the open handler passes as true.
                var projectInfo = SessionLightCache.Instance.GetProjectInfo(projectGuid, false, nameof(this.UpdateCachedProjectInfo));

                // Dereferenced without a null check, so a missing cache entry ends processing in
                // the catch block.
                var userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectInfo.ProjectCookieGuid);

                if (userInteractionSettings?.EnableSyncManagement ?? false)
                {
                    ClientSyncManager.Instance.WorksharedSessionSaved(ot.Forward(), document);
                }

                // The follow-up steps run only when every prerequisite succeeds, and also when the
                // result list is empty. Otherwise each result is written to the event log.
                var checkPrerequisitesResults = await Global.CheckPrerequisitesForDocumentAsync(ot.Forward(), document, Msg.PrerequisiteReason.OnSave, Msg.PrerequisiteScope.SingleDocument, nameof(DocumentSaved));

                if (checkPrerequisitesResults.All(p => p.IsSuccess == true))
                {
                    UpdateCachedProjectInfo(document);

                    {
                        ProjectOperation.Instance.WriteProtectedParameterLogs(ot.Forward(), document);
                        ProcessWarningExtensibilityStorageOnDocumentSave(document);

                        SoapWarningMonitor.MonitorWarnings(document, null);

                        var _ = Global.CheckPrerequisitesForDocumentAsync(ot.Forward(), document, Msg.PrerequisiteReason.OnSave, Msg.PrerequisiteScope.SingleDocument, nameof(DocumentSaved));

                        SoapUsage.LogCreateSnapshot(document);

                        // Track Element Status
                        ByPassSaveForCloud(openedProject);
                    }

                }
                else
                {
                    foreach (var checkPrerequisitesResult in checkPrerequisitesResults)
                    {
                        checkPrerequisitesResult.EnsureToEventLogEntry();
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
                ClientSyncManager.Instance.AddLog(ot, nameof(DocumentSaved), $"Exception: {ex.AllDetails()}");
            }
            finally
            {
                try
                {
                    // Emitted in the finally block, so a status message appears even when
                    // processing returned early or threw.
                    var progressMessage = $"{nameof(DocumentSaved)} notification processed at {DateTime.Now.ToString("yy-MM-dd HH:mm:ss.fff")}, Duration: {ot?.Duration.Value.Milliseconds}ms";
                    Debug.Write(progressMessage);
                    Soap.SyncTrafficManager.Managers.NotificationProcessingManager.ProcessingMessage.EmitStatusMessageForeground(progressMessage);
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogException(ex);
                    ClientSyncManager.Instance.AddLog(ot, nameof(DocumentSaved), $"Exception: {ex.AllDetails()}");
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(DocumentSaved)}", () => ot);
                ClientSyncManager.Instance.AddLog(ot, "---", $"Exiting - {nameof(DocumentSaved)}");
            }
        }

        /// <summary>
        /// Falls back to the document's own cookie when none is given. No cache entry means no
        /// change.
        /// </summary>
        private void UpdateCachedProjectInfo(Document document, string projectCookie = null)
        {
            ProjectInfo projectInfo = null;

            if (string.IsNullOrWhiteSpace(projectCookie))
            {
                projectCookie = document.GetSoapDocumentCookie();
            }

            if (!string.IsNullOrWhiteSpace(projectCookie))
            {
                projectInfo = SessionLightCache.Instance.GetProjectInfo(projectCookie, false, nameof(UpdateCachedProjectInfo));
            }

            if (projectInfo != null)
            {
                // Name, path, family flag, workshared state and machine name are filled in only
                // for a central model whose cached path is still blank. Any other document only
                // has its archived flag cleared.
                if (string.IsNullOrWhiteSpace(projectInfo.ProjectPath) && document.IsCentralModel())
                {
                    projectInfo.ProjectName = document.GetCentralFileName();
                    projectInfo.ProjectPath = document.GetCentralFilePath_normalized();
                    projectInfo.IsFamilyProject = document.IsFamilyDocument;
                    if (projectInfo.IsWorkshared.HasValue)
                    {
                        if (projectInfo.IsWorkshared.Value != document.IsWorkshared)
                        {
                            projectInfo.IsWorkshared = document.IsWorkshared;
                        }
                    }

                    if (!string.Equals(projectInfo.ComputerName, Environment.MachineName))
                    {
                        projectInfo.ComputerName = Environment.MachineName;
                    }
                }
                else
                {
                    projectInfo.IsArchieved = false;
                }

            }
        }

        /// <summary>
        /// Runs before the save-as writes the file. The basic cache is started so the later saved
        /// handlers find it loaded.
        /// </summary>
        private void DocumentSavingAs(object sender, DocumentSavingAsEventArgs e)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(DocumentSavingAs)}()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(DocumentSavingAs)}()", () => ot);
                ClientSyncManager.Instance.AddLog(ot, "---", $"Entering - {nameof(DocumentSavingAs)}");

                SessionLightCache.Instance.InitBasicCacheLoading();

                if (e.IsValidObject)
                {
                    if (e.Document?.IsValidObject == true)
                    {
                        // Records the detached state before saving, while the source document is
                        // still valid.
                        isSavedAsDocDetached = e.Document.IsDetached;
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(DocumentSavingAs)}()", () => ot);
                    ClientSyncManager.Instance.AddLog(ot, "---", $"Exiting - {nameof(DocumentSavingAs)}");
                }

            }
        }
    }
}
