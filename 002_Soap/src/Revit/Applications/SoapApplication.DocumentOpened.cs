/*
 * Handles Revit's document-opened and saving-as events for the add-in. On open, after license and
 * status checks, it resets per-open flags and starts a project session timed from the matching
 * entry in OpeningDocumentInfos. For documents that carry a project cookie it then runs a fixed
 * chain of steps: cache and settings loading, workset view, cloud properties, ID, family and
 * warning dictionaries, sync session, repinning, messaging and labels. The finally block clears
 * transient flags and removes the opening entry, whichever way the handler exits. Saving-as only
 * starts basic cache loading and records whether the document being saved is detached.
 */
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
            var openDocumentInfo = OpeningDocumentInfos?.FirstOrDefault(x =>
                              string.Equals((e as RevitAPIPostDocEventArgs)?.Document?.PathName, x.Key));
            try
            {
                // An unlicensed session drops every pending opening entry, not just this
                // document's, and skips all project handling; the finally block still runs.
                if (!LicenseInfo_IsAuthorized)
                {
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

                // Both the event args and the document must still be valid Revit objects before
                // any property such as PathName or IsWorkshared is read below.
                if (!e.IsValidObject)
                    return;
                if (!(e.Document?.IsValidObject ?? false) || e.Status != RevitAPIEventStatus.Succeeded)
                    return;

                // These flags describe how the current open was started, so they are reset here to
                // keep them from leaking into the next open.
                if (isCentralFileBeingOpnedLocally)
                {
                    isCentralFileBeingOpnedLocally = false;
                }
                isFileBeingOpnedLocallyAfterDownloadingFromBim360 = false;
                isValidForUpgradeProtection = null;
                // SkipRegistration holds only for the length of this handler; the finally block
                // sets it back to false.
                SkipRegistration = CheckPathFor_ToIgnoreList(e.Document.PathName);

                // Runs for every successfully opened document, whether or not it carries a project
                // cookie.
                ValidateGuardianStateAndVerifyDocument(e.Document, true);

                var projectGuid = e.Document.GetSoapDocumentCookie();

                // Elapsed time is measured from the start time stored in the opening entry; for
                // example, an entry stamped at 10:00:00.000 and this event at 10:00:02.500 passes
                // 2500 ms. With no matching entry or a null value, both timing arguments are null.
                var projectSession = openDocumentInfo == null || openDocumentInfo.Value.Value == null
                          ? RevitSessionLocal.Instance.UserSession.AddProjectSession(LicenseInfo.CompanyId, projectGuid, null, null)
                          : RevitSessionLocal.Instance.UserSession.AddProjectSession(LicenseInfo.CompanyId, projectGuid, (DateTime.Now - openDocumentInfo.Value.Value.Item1).TotalMilliseconds, openDocumentInfo.Value.Value.Item2);

                ClientSyncManager.Instance.AddLog(ot, "---", $"DocumentOpened, projectSession: {projectSession?.ProjectSessionGuid}, openDocumentInfo.HasValue: {openDocumentInfo.HasValue}");

                // Only documents with a project cookie get the project-specific setup below; other
                // documents go straight to the button visibility update.
                if (!string.IsNullOrEmpty(projectGuid))
                {
                    ClientSyncManager.Instance.AddLog(ot, nameof(DocumentOpened), "DocumentOpened - projectGuid: " + projectGuid);

                    CommandMonitor.Instance.IsProjectRegistered = true;

                    EnsureDocumentInProjectInfo(e.Document);

                    // Trigger loading cached data for registered project (does not effect non-registered projects)
                    var projectInfo = SessionLightCache.Instance.GetProjectInfo(projectGuid, true, nameof(DocumentOpened));

                    // File size is only acquired for an active project that has a last-saved date
                    // and when a user session exists.
                    if (projectInfo != null && projectInfo.IsActive == true && projectInfo.ProjectLastSavedDate.HasValue && RevitSessionLocal.Instance.UserSession != null)
                    {
                        RevitSessionLocal.Instance.UserSession.AcquireProjectFileSize(e.Document, LicenseInfo.CompanyId, projectGuid);
                    }
                    // projectInfo may be null here, since the guard above only protects the
                    // file-size call.
                    ProjectSettings.Perform_GetProjectSettings(projectInfo);

                    ProjectSettings.Perform_GetProjectConfig(projectInfo, true);

                    WorksetManagerHelper.ShowSetActiveWorksetView(e.Document);

                    CloudPropertyHelper.AutoLinkIdenticalAndUpdateSyncedPerSetting(e.Document, projectGuid);

                    // Prepare ID Dictionary
                    RevitSessionLocal.Instance.PrepareIDDictionaryAsync(e.Document, projectGuid, true).ConfigureAwait(false);

                    // Load Parameter Prompt previous settings
                    LoadParameterPromptSettings(e.Document, projectGuid);

                    // Passes false so the request may go to the server; the returned task is not
                    // awaited inside EnsureAdminToProject.
                    EnsureAdminToProject(projectInfo, false);

                    // Prepare Family Data
                    RevitSessionLocal.Instance.PopulateFamilyAndTypeIdDictionary(e.Document, projectGuid, false);


                    // Prepare Warnings
                    RevitSessionLocal.Instance.PopulateWarnings(e.Document, projectGuid);

                    // Workset dialog suppression is cleared and updater triggers run only for
                    // workshared documents.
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

                    if (!string.IsNullOrEmpty(projectGuid))
                    {
                        // These settings decide both whether a sync session starts and whether
                        // protected pins are restored.
                        var userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectGuid, true);
                        // Sync Management
                        if (e.Document.IsWorkshared && !e.Document.IsDetached && userInteractionSettings?.EnableSyncManagement == true)
                        {
                            ClientSyncManager.Instance.AddLog(ot, nameof(DocumentOpened), "ProjectGuid: " + projectInfo.ProjectCookieGuid + ", " + projectInfo.ProjectName);
                            // The sync session call is blocked on with GetResult so that it has
                            // finished before ShowUnreadMessageCountDialog, which must run after
                            // it. Detached or non-workshared documents, or a disabled setting,
                            // skip it and only log why.
                            ClientSyncManager.Instance.WorksharedSessionStarted(ot.Forward(), e.Document, projectInfo).ConfigureAwait(false).GetAwaiter().GetResult();
                        }
                        else
                        {
                            ClientSyncManager.Instance.AddLog(ot, nameof(DocumentOpened), $"Not starting workshared session: isWorkshared: {e.Document.IsWorkshared}, EnableSyncManagement: {userInteractionSettings?.EnableSyncManagement ?? false}");
                        }

                        // Repinning runs only when the setting is explicitly true; a missing
                        // settings object or null setting skips it.
                        if (userInteractionSettings?.PinProtectionSettings?.RepinProtectedElementsWhenOpeningProjects == true)
                        {
                            // Repin Protected Pins
                            RepinProtectedElements(e.Document);
                        }


                    }


                    // Subscribes to messaging and shows the unread count; it returns at once if
                    // projectInfo is null.
                    ShowUnreadMessageCountDialog(projectInfo, ot);

                    // Blocks until the lazily created label-category task completes; Lazy starts
                    // that task once and later opens reuse the same result.
                    LabelManagerHelper.Instance.LazyAllProjectLabelCategories.Value.GetAwaiter().GetResult();
                    var projectInfoLabelCategories = LabelManagerHelper.Instance.GetProjectInformationLabels(e.Document);
                    // Labels are saved only when the document has project information labels, and
                    // the save is waited on before the handler continues.
                    if (projectInfoLabelCategories != null && projectInfoLabelCategories.Any())
                    {
                        LabelManagerHelper.Instance.SaveSharedParameterProjectLabelsAsync(projectGuid, projectInfoLabelCategories).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                }

                // Reached for both registered and unregistered documents, but skipped by early
                // returns or an exception.
                SetCommandButtonVisibilityForLicense();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so the handler never throws back into
                // Revit's event.
                ClientSyncManager.Instance.AddLog(ot, nameof(DocumentOpened), "Exception: " + ex.AllDetails());
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                // Runs on every exit, including the unlicensed and failed-status returns.
                Global.IS_CHANGE_NOT_SAVED_DIALOG_APPEAR = false;
                SkipRegistration = false;
                // The Key check excludes the default pair that FirstOrDefault returns when nothing
                // matched.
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
        /// Protected pin records are read from the document's extensible storage and matched to
        /// elements by their stored unique ID.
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
                        // Records whose element no longer exists in the document are skipped.
                        var element = document.GetElement(protectedPin.ElementGuid);
                        if (element != null)
                        {
                            if (!element.Pinned)
                            {
                                elementsNotPinned.Add(element);
                            }
                        }
                    }

                    // Unpinned elements are gathered first so that one transaction is opened only
                    // when something needs pinning; a fully pinned model produces no transaction.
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
                // A failure is logged and not rethrown, so DocumentOpened continues with its
                // remaining steps.
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        public void ShowUnreadMessageCountDialog(ProjectInfo openedProject, OperationTracker ot)
        {
            // Check Unread Messages
            // Call after WorksharedSessionStarted
            if (openedProject == null) return;

            // Subscriptions are made before the dialog is shown.
            SubscribeSignalRForMessaging(openedProject, ot);
            // Show message dialog
            MessageManager.Instance.ShowUnreadMessageCountDialog(MessageTargetType.Project, openedProject);
        }

        /// <summary>
        /// The project's broadcast channel is always subscribed; the group channel is subscribed as
        /// well only when the project has group info with a non-blank group GUID.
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
            // Opens Project Central only when the profile setting is true and it has not yet been
            // auto-opened. The static flag is set only after sender casts to Application, so if
            // the cast fails a later open tries again.
            if (UserProfileSetting.Instance.OpenProjectCentralOnFirstProject == true)
            {
                if (ProjectCentralViewModel.ProjectInsightAutoOpenedOnce == false)
                {
                    var app = sender as Application;
                    if (app != null)
                    {
                        Revit.Commands.ProjectCentralCommand.ExecuteProjectCentralCommand(new UIApplication(app), false);
                        ProjectCentralViewModel.ProjectInsightAutoOpenedOnce = true;
                    }
                }
            }
        }

        private static void LoadParameterPromptSettings(Document document, string projectGuid)
        {
            var paramSetting = Tools.ParameterPrompt.ParameterPromptExtensibleStorage.GetParameterSelectionSettings(document);
        }

        public static void EnsureAdminToProject(ProjectInfo projectInfo, bool skipRequestToServer)
        {
            // Only users with admin privileges whose project has a ProjectSettings object are
            // added. The admin update task is started without being awaited, so DocumentOpened
            // does not wait for it.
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
        /// Without a cookie argument, the cookie is read from the document; if neither yields one,
        /// nothing is changed.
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
                // Only a central model whose cached info has no path gets its name, path, family
                // flag and machine name filled in from the document; any other cached project is
                // marked as not archived.
                if (string.IsNullOrWhiteSpace(projectInfo.ProjectPath) && document.IsCentralModel())
                {
                    projectInfo.ProjectName = document.GetCentralFileName();
                    projectInfo.ProjectPath = document.GetCentralFilePath_normalized();
                    projectInfo.IsFamilyProject = document.IsFamilyDocument;
                    // IsWorkshared is corrected only when it already has a value, so a null value
                    // stays null.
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
        /// Runs before a save-as and only records state for later handlers; it changes nothing in
        /// the document.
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
                        // Detached state is captured here, before the save-as completes, and is
                        // left unchanged when the args or document are no longer valid.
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
