/*
 * Keeps the add-in's project identity, session, analytics and sync-manager state in step with
 * Revit when a document is saved under a new path, starts syncing with central, finishes syncing,
 * or reports worksharing progress. On save-as, the handler reads the project cookie before and
 * after re-validating it: a changed cookie closes out the old project and moves its unsaved
 * analytics to the new one, while an unchanged cookie registers or refreshes the same project. The
 * synchronizing handler sets updater skip flags and IsSyncOn, and only the synchronized handler's
 * finally block clears them, so the two handlers are expected to run as a pair around each sync.
 * Each of the three document handlers opens an OperationTracker entry, returns early when the
 * license is not authorized, and logs exceptions rather than letting them reach Revit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Soap.Analytics;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Updaters;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.Windows;
using Managers = Soap.SyncTrafficManager.Managers;
using ProjectInfo = Soap.Models.ProjectInfo;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        #region DocumentSavedAs .......................................................................

        /// <summary>
        /// Runs after Revit completes a Save As. It works out whether the file is new, reads the
        /// current cookie, and then takes one of two paths: a document that already has a cookie
        /// compares it with the cookie after re-validation, and a new document without one gets
        /// registered. Whatever path runs, the inner finally clears SkipRegistration and
        /// isSavedAsDocDetached, so they affect only this one save-as.
        /// </summary>
        private void DocumentSavedAs(object sender, DocumentSavedAsEventArgs e)
        {
            // One tracker entry is shared by every log line in this call, so the entering, exiting
            // and error lines can be matched up.
            var _ot = OperationTracker.NewEntry();

            try
            {
                // With an unauthorized license nothing runs, and because the outer finally checks
                // the same condition, no exiting log is written either.
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized( "DocumentSavedAs()", _ot );
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - DocumentSavedAs()", () => _ot);

                Managers.ClientSyncManager.Instance.AddLog(_ot, "---", $"Entering - DocumentSavedAs()");

                // An empty OriginalPath means the document had never been saved, so a first Save
                // As on a fresh project counts as new; a save-as while isSavedAsDocDetached is set
                // also counts as new even though an original path exists.
                var isNewDocument = String.IsNullOrEmpty(e.OriginalPath);
                if (!isNewDocument && isSavedAsDocDetached) isNewDocument = true;

                try
                {
                    // Returning here still runs both finally blocks, so the flags are cleared and
                    // the exit line is logged.
                    if (Global.IS_GUARDIAN_PROCESSING_OR_SCANNING)
                        return;

                    if (e.IsValidObject)
                    {
                        // Only a valid document whose save actually succeeded is processed; failed
                        // or cancelled saves leave all project state unchanged.
                        if (e.Document?.IsValidObject is true && e.Status == RevitAPIEventStatus.Succeeded)
                        {
                            Document doc = e.Document;

                            // Holds for the rest of this save-as and is reset to false in the
                            // inner finally.
                            SkipRegistration = CheckPathFor_ToIgnoreList(e.Document.PathName);

                            // Read before any re-validation, so this is the old project identity
                            // that newCookie is later compared against.
                            string cookie = MappingHelper.GetSoapDocumentCookie(e.Document);
                            
                            if (!String.IsNullOrEmpty(cookie))
                            {
                                // Fetched now because, once the cookie is re-validated, the
                                // document may map to a different project and the old info could
                                // no longer be reached through it.
                                ProjectInfo oldProject = SessionLightCache.Instance.GetProjectInfo(cookie, true, "DocumentSavedAs");
                                
                                var infoTuple = (Tuple<ProjectInfo, bool, bool, bool>) null;
                                
                                // Stays empty unless warning tracking is enabled for the old
                                // project; the empty list is still passed on to the closing
                                // operations.
                                var warningsInfoForOldClosingDoc = new List<WarningInfo>();

                                #region warningInfo and information for OldProject

                                if (cookie != null)
                                {
                                    var applicableSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(cookie);
                                    if (applicableSettings?.EnableWarningTracking == true)
                                    {
                                        var settings = applicableSettings.WarningTrackingSettings?.WarningTrackings?.ToList();
                                        warningsInfoForOldClosingDoc =
                                            WarningInfo.Create(doc, settings);
                                    }

                                    DocumentInformation old = DocumentInformation.Create(doc);
                                    // Packs the old project with its family, template and
                                    // workshared flags; a null nullable flag becomes false.
                                    infoTuple = new Tuple<ProjectInfo, bool, bool, bool>(oldProject,
                                        old.IsFamily ?? false, old.IsProjectTemplate,
                                        old.IsWorkshared ?? false);
                                }

                                #endregion

                                // newCookie starts equal to cookie, so if no re-validation runs
                                // below, the comparison at the branch sees no change and the
                                // same-project path is taken.
                                var workingProjectDetachedButAreModifiable = false;
                                string newCookie = cookie;

                                CommandMonitor.Instance.IsProjectRegistered = true;

                                // For a workshared document, the cookie is regenerated only when
                                // its cookie element can be modified; the cached project info is
                                // refreshed in either case.
                                if (e.Document.IsWorkshared)
                                {
                                    workingProjectDetachedButAreModifiable =
                                        MappingHelper.IsCookieElementModifiable(e.Document);

                                    UpdateCachedProjectInfo(e.Document);
                                }

                                if (!e.Document.IsWorkshared || workingProjectDetachedButAreModifiable)
                                {
                                    // The cache is reset both before and after validation so that
                                    // validation works from fresh state and GetSoapDocumentCookie
                                    // reads the newly written cookie instead of a cached old one.
                                    RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();
                                    ValidateDocumentCookie(e.Document, true);
                                    RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();
                                    newCookie = MappingHelper.GetSoapDocumentCookie(e.Document);
                                }

                                // Different cookies mean the saved copy now has its own project
                                // identity. The old project is closed out first, then its unsaved
                                // changesets are moved under newCookie before that cookie is
                                // marked as saved locally.
                                if (!string.Equals(cookie, newCookie))
                                {
                                    // The document argument is null, so inside the helper only the
                                    // closing and closed steps for the old project run, not the
                                    // file-size update.
                                    PerformOnCloseDocumentOperationsForSavingAsProject(null, oldProject, warningsInfoForOldClosingDoc, infoTuple, _ot);

                                    RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();

                                    AnalyticsStorageHelper.TransferAllUnsavedChangeset(cookie, newCookie);
                                    AnalyticsStorageHelper.MarkAllAsSavedLocally(newCookie);
                                    
                                    RevitSessionLocal.Instance.UserSession.AddProjectSession(
                                        LicenseInfo.CompanyId, newCookie );

                                    //project has changed now; use the new cookie
                                    LoadParameterPromptSettings(e.Document, newCookie);

                                    // Messaging is subscribed only when project info exists for
                                    // the new cookie.
                                    var newProject = SessionLightCache.Instance.GetProjectInfo(newCookie, true, "DocumentSavedAs");
                                    if (newProject != null)
                                    {
                                        SubscribeSignalRForMessaging(newProject, _ot );
                                    }
                                }
                                else
                                {
                                    //otherwise, for local files, card wouldn't let the user register the project until user had closed and reopened
                                    if (e.Document.IsWorkshared)
                                    {
                                        // The registration event is raised only if it is not
                                        // already pending, so repeated saves do not queue it
                                        // twice. Options are set before Raise so the handler knows
                                        // whether this was a first save.
                                        if (!RegisterGuardianExternalEvent.IsPending)
                                        {
                                            ExternalEvents.RegisterGuardianExternalEvent.Options.IsFirstTimeSavedAs =  isNewDocument;
                                            RegisterGuardianExternalEvent.Raise();
                                        }
                                    }
                                    else
                                    {
                                        if (isNewDocument)
                                        {
                                            // For a new non-workshared file, a matching
                                            // registration rule is applied. A project session is
                                            // added only when none exists for this company and
                                            // cookie, which avoids duplicates.
                                            EnsureProjectRuleAndUpdateProjectRegisterSettings(doc, cookie);
                                            RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();

                                            if (RevitSessionLocal.Instance.UserSession.GetProjectSession(LicenseInfo.CompanyId,
                                                    cookie, true) == null)
                                                RevitSessionLocal.Instance.UserSession.AddProjectSession(
                                                    LicenseInfo.CompanyId, cookie);
                                        }

                                        // Runs for both new and existing non-workshared files that
                                        // kept their cookie.
                                        UpdateLastSavedDate(e.Document);
                                        AnalyticsStorageHelper.MarkAllAsSavedLocally(cookie);
                                    }

                                    // The watch is reset only when the monitor reports that it
                                    // reset a project-dependent command.
                                    if (CommandMonitor.Instance.ResetProjectDependentCompanyLevelCommandIfFileIsNotRegistered())
                                        CommandMonitor.Instance.ResetWatch();
                                }
                            }
                            else if (isNewDocument)
                            {
                                // A new file with no cookie: a non-workshared document gets one
                                // through validation and then the same session, prompt-settings
                                // and messaging steps as the changed-cookie path, with no closing
                                // or transfer. A workshared document defers to the registration
                                // event.
                                if (!e.Document.IsWorkshared)
                                {
                                    RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();
                                    ValidateDocumentCookie( e.Document, true );
                                    RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();

                                    var cookieId = MappingHelper.GetSoapDocumentCookie(e.Document);
                                    // Validation may still leave the cookie empty; in that case
                                    // nothing is registered.
                                    if (!String.IsNullOrEmpty(cookieId))
                                    {
                                        RevitSessionLocal.Instance.UserSession.AddProjectSession(
                                            LicenseInfo.CompanyId, cookieId);

                                        LoadParameterPromptSettings(e.Document, cookieId);

                                        var newProject = SessionLightCache.Instance.GetProjectInfo(cookieId, true, "DocumentSavedAs");
                                        if (newProject != null)
                                        {
                                            SubscribeSignalRForMessaging(newProject, _ot );
                                        }
                                    }
                                }
                                else
                                {
                                    // Same pending guard as the workshared branch above, so only
                                    // one registration request is queued.
                                    if (!RegisterGuardianExternalEvent.IsPending)
                                    {
                                        ExternalEvents.RegisterGuardianExternalEvent.Options.IsFirstTimeSavedAs = isNewDocument;
                                        RegisterGuardianExternalEvent.Raise();
                                    }
                                }
                            }

                            // Runs on every successful path, including an existing file without a
                            // cookie, so later reads see the document as it is after the save.
                            RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();

                            // The ribbon button, the command monitor and subscribers to the
                            // registration-change event are all updated for this document,
                            // whichever branch ran.
                            EnsureCorrectRegistrationSettingPushButton(e.Document);

                            CommandMonitor.Instance.NoticeCustomEvent(e.Status);

                            EventAggregator
                                .GetEvent<Soap.Events.Project.ProjectRegistrationChangeEvent>()
                                .Publish(new Soap.Events.Project.ProjectRegistrationChangeEventArgs()
                                {
                                    Document = e.Document
                                });
                        }
                    }
                }
                finally
                {
                    // Placed in the inner finally so that the early return and any exception still
                    // clear both flags.
                    SkipRegistration = false;
                    isSavedAsDocDetached = false;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the document title and normalized path and is not
                // rethrown into Revit's event dispatch.
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(
                    "param: e.Document.Title", e?.Document.GetProjectNameWithExtension() ?? "-",
                    "param: e.Document.PathName", e?.Document?.PathName_normalized()
                ).CollectDocumentProperties(e.Document));
            }
            finally
            {
                // Mirrors the license check at entry, so an unauthorized call logs neither
                // entering nor exiting.
                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - DocumentSavedAs()", () => _ot);

                    Managers.ClientSyncManager.Instance.AddLog(_ot, "---",
                        $"Exiting - DocumentSavedAs");
                }
            }
        }

        /// <summary>
        /// Treats the old project identity as if its document had been closed: OnDocumentClosing
        /// gets the workspace info, old cookie, info tuple and warnings, then OnDocumentClosed runs
        /// with true. Nothing happens unless both the workspace info and oldProjectInfo are
        /// available.
        /// </summary>
        private void PerformOnCloseDocumentOperationsForSavingAsProject(Document document, ProjectInfo oldProjectInfo,
            List<WarningInfo> warningsInfoForOldClosingDoc, Tuple<ProjectInfo, bool, bool, bool> infoTuple, OperationTracker ot)
        {
            var workspaceInfoOfOldClosingDoc = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            if (workspaceInfoOfOldClosingDoc != null && oldProjectInfo != null)
            {
                OnDocumentClosing(null, workspaceInfoOfOldClosingDoc, oldProjectInfo.ProjectCookieGuid, oldProjectInfo,
                    infoTuple, warningsInfoForOldClosingDoc);

                //update the size for old project doc
                if (document?.IsValidObject is true)
                {
                    // The file size is recorded against the old cookie only when a valid document
                    // is supplied.
                    RevitSessionLocal.Instance.UserSession?
                        .AcquireProjectFileSize(document, LicenseInfo.CompanyId, oldProjectInfo.ProjectCookieGuid);
                }

                // The returned task is not awaited, so the closed-document work can continue after
                // this method returns.
                OnDocumentClosed(oldProjectInfo, true, ot).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Does nothing for a null document or a blank cookie. Otherwise it looks for registration
        /// settings that satisfy a rule for the current workspace and document and, if any are
        /// found, starts updating the project's registration settings without waiting for the
        /// update to finish.
        /// </summary>
        public static void EnsureProjectRuleAndUpdateProjectRegisterSettings(Document revitDocument, string projectCookie)
        {
            if (revitDocument == null || String.IsNullOrWhiteSpace(projectCookie))
                return;

            WorkspaceInfo workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            DocumentInformation information = DocumentInformation.Create(revitDocument);
            RegistrationSettings registrationSettingForStatisfyingRule = GetRegistrationSettingForStatisfyingRule(workspaceInfo,
                information, revitDocument, false);

            if (registrationSettingForStatisfyingRule != null)
                _ = UpdateProjectRegistrationSettings(revitDocument, projectCookie,
                    registrationSettingForStatisfyingRule).ConfigureAwait(false);
        }

        #endregion ....................................................................................

        #region DocumentSynchronizingWithCentral .......................................................

        /// <summary>
        /// Runs before a sync with central. It sets skip flags so the parameter-prompt, workset and
        /// viewport updaters ignore changes made during the sync; they stay set until the
        /// synchronized handler clears them. With an unauthorized license the flags are not set.
        /// </summary>
        private void DocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs e)
        {
            var _ot = OperationTracker.NewEntry();

            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized( "DocumentSynchronizingWithCentral()", _ot );
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - DocumentSynchronizingWithCentral", () => _ot);

                // Set before the cookie check, so the flags apply even to documents that have no
                // cookie.
                ParameterPromptsUpdater.SkipParameterPromptUpdater = true;
                SkipWorksetManagerUpdater = true;
                ViewportUpdater.SkipViewportUpdater = true;
                IsSyncOn = true;

                var projectCookie = MappingHelper.GetSoapDocumentCookie(e.Document);
                // Only workshared documents with a cookie log the sync start, upload warnings and
                // notify the sync manager.
                if (!String.IsNullOrEmpty(projectCookie) && e.Document.IsWorkshared)
                {
                    // Options may be null; the comment then logs as null and compact as false.
                    RevitSessionLocal.Instance.UserSession?
                        .LogSyncStarted(LicenseInfo.CompanyId, projectCookie, e?.Options?.Comment, e?.Options?.Compact ?? false);

                    var interactionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectCookie);
                    if (interactionSettings?.EnableWarningTracking == true)
                    {
                        // Warnings are collected only when warning tracking is enabled for this
                        // project.
                        var settings = interactionSettings.WarningTrackingSettings?.WarningTrackings?.ToList();

                        //revit sometimes return null; that is why added null check
                        var allKindsOfWarnings = WarningInfo.Create(e.Document, settings);

                        // The upload is skipped for an empty list, and it is not awaited.
                        if (allKindsOfWarnings.Any())
                        {
                            _ = MelreNixAppHelper.Instance.UpdateProjectWarningsAsync(projectCookie, allKindsOfWarnings)
                                .ConfigureAwait(false);
                        }
                    }

                    // Unlike the log call above, compact stays null when there are no options, so
                    // the sync manager receives null rather than false.
                    bool? compact = null;
                    if (e.Options is { } d)
                        compact = d.Compact;

                    if (!String.IsNullOrEmpty(projectCookie))
                    {
                        // Sync start is reported only when sync management is enabled for this
                        // project.
                        if (interactionSettings?.EnableSyncManagement == true)
                            Managers.ClientSyncManager.Instance.SyncStarted(projectCookie, compact);
                    }
                }
            }
            catch (Exception ex)
            {
                // Here an exception is written only when diagnostic logging is enabled, unlike the
                // other handlers, which call LogException.
                DiagnosticLogging.Instance.LogIfEnabled(() => "DocumentSynchronizingWithCentral, Exception: " + ex.AllDetails(), () => _ot );
            }
            finally
            {
                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - DocumentSynchronizingWithCentral", () => _ot);
                }
            }
        }

        #endregion ....................................................................................

        #region DocumentSynchronizedWithCentral .......................................................

        /// <summary>
        /// Runs after a sync with central. For workshared documents it disposes the health-check
        /// timer and, when sync management is enabled, reports the mapped result and may close the
        /// project; otherwise it abandons the active project-level command. After a successful sync
        /// it updates analytics state, and its finally block clears the flags set by the
        /// synchronizing handler.
        /// </summary>
        private void DocumentSynchronizedWithCentral(object sender,
            DocumentSynchronizedWithCentralEventArgs e)
        {
            var _ot = OperationTracker.NewEntry();
            // Declared outside the try so the catch block can include it; it is still empty if the
            // failure happens before the cookie is read.
            string projectCookie = String.Empty;
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized( "DocumentSynchronizedWithCentral()", _ot );
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - DocumentSynchronizedWithCentral", () => _ot);

                // The early return still reaches the finally block, so the skip flags and IsSyncOn
                // are cleared.
                if (Global.IS_GUARDIAN_PROCESSING_OR_SCANNING)
                    return;

                if (e.IsValidObject)
                {
                    if (e.Document?.IsValidObject is true)
                    {
                        projectCookie = MappingHelper.GetSoapDocumentCookie(e.Document);
                        
                        Managers.ClientSyncManager.Instance.AddLog(_ot, "SoapApp", 
                            $"DocumentSynchronizedWithCentral - " +
                            $"projectCookie : {projectCookie}, " + 
                            $"isDocWorkShared : {e.Document.IsWorkshared}, " +
                            $"Sync Success: {e.Status == RevitAPIEventStatus.Succeeded}, " + 
                            $"e.Status: {e.Status.ToString()}");
                        
                        if (!String.IsNullOrEmpty(projectCookie))
                        {
                            if (e.Document.IsWorkshared)
                            {
                                // Disposed before the sync-management check, so the timer is
                                // stopped even when sync management is off.
                                Managers.ClientSyncManager.Instance.DisposeSyncOperationHealthCheckTimer(projectCookie);

                                if (SoapCommonUtils.GetApplicableUserInteractionSettings(projectCookie)?.EnableSyncManagement == true)
                                {
                                    // Any Revit status other than the three mapped ones stays
                                    // None, and SyncFinished is still called with None.
                                    SyncOperationStatus status = SyncOperationStatus.None;
                                    switch (e.Status)
                                    {
                                        case RevitAPIEventStatus.Failed:
                                            status = SyncOperationStatus.Failed;
                                            break;
                                        case RevitAPIEventStatus.Succeeded:
                                            status = SyncOperationStatus.Succeeded;
                                            break;
                                        case RevitAPIEventStatus.Cancelled:
                                            status = SyncOperationStatus.Cancelled;
                                            break;
                                    }

                                    //post a message for document changed 
                                    if (status == SyncOperationStatus.Failed)
                                    {
                                        // On a failed sync, a document-change notice with false is
                                        // sent before the sync is reported as finished.
                                        Managers.ClientSyncManager.Instance.NoticeDocumentChange(projectCookie, false);
                                    }

                                    Managers.ClientSyncManager.Instance.SyncFinished(projectCookie, status);
                                    GuardianCommandIntervention.Instance.ReviseCommandBinding(e.Document);
                                    
                                    //close project on Inbox sync operation is done
                                    if (Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH)
                                    {
                                        // The key value is sent with Ctrl held only while Revit's
                                        // main window is the active application; otherwise no key
                                        // is sent, but the flag is still reset.
                                        Managers.ClientSyncManager.Instance.AddLog(_ot,  "---", $"Closing project, {projectCookie}");
                                        var keyValue = 115;
                                        
                                        if (Windows.Win32.Functions.IsItActiveApplication(RevitParentWindow.GetRevitMainWindowHandle()))
                                        {
                                            LLKeyPress.Key_WithCtrl((uint) keyValue);
                                        }

                                        //reset the property to initial value
                                        Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH = false;
                                        // The flag is also reset in the finally block, so a close
                                        // request never carries over to a later sync.
                                        Managers.ClientSyncManager.Instance.AddLog(_ot.Forward(),  "SoapApp", $"DocumentSynchronizedWithCentral() - IS_CLOSE_ON_SYNC_OPERATION_FINISH: {Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH}");
                                    }
                                }
                                else
                                {
                                    //vs1297 to finish any command that is in-progress
                                    CommandMonitor.Instance.AbandonProjectLevelActiveCommand();
                                }
                            }

                            // These steps run after a successful sync for any document with a
                            // cookie, workshared or not.
                            if (e.Status == RevitAPIEventStatus.Succeeded)
                            {
                                UpdateLastSavedDate(e.Document);

                                AnalyticsStorageHelper.MarkAllAsSavedLocally(projectCookie);

                                LoadParameterPromptSettings(e.Document, projectCookie);

                                if (e.Document.IsWorkshared)
                                {
                                    // Workshared only: the sync end is logged, then local
                                    // analytics are marked as synched using the file's version
                                    // details.
                                    RevitSessionLocal.Instance.UserSession?
                                        .LogSyncEnded(LicenseInfo.CompanyId, projectCookie);


                                    //vs1098 to update project info last version information and changeset 
                                    var fileDetails = e.Document.GetFileDetails_WorksharedDetails();

                                    //vs1246 mark all saved locally as saved central 
                                    var markSynched = AnalyticsStorageHelper.MarkAllAsSynched(projectCookie,
                                        e.Document, fileDetails);

                                    //vs1473 to transact moving command analytics
                                    if (markSynched > 0)
                                    {
                                        //vs1474 save this to analytics buffer 
                                        markSynched = AnalyticsBuffer.Instance.Save(projectCookie, e?.Document);
                                    }

                                    // If MarkAllAsSynched returns 0, the buffer save is skipped
                                    // and the server call runs. If it returns 3 and the buffer
                                    // save then returns 0, the server call also runs; a nonzero
                                    // buffer result skips it.
                                    if (markSynched == 0)
                                    {
                                        var tempDocumentInfo = DocumentInformation.Create(e.Document);
                                        if (tempDocumentInfo != null)
                                        {
                                            //always update project info because item(s) may be moved
                                            tempDocumentInfo.ProjectPath = e.Document?.PathName_normalized();
                                            // The project info is refreshed with both the
                                            // normalized and raw path. Missing version details are
                                            // sent as -1 and a null guid, and the call is not
                                            // awaited.
                                            tempDocumentInfo.UnnormalizedPath = e.Document?.PathName;
                                        }

                                        _ = MelreNixAppHelper.Instance.MarkChangesetsAsSynched(projectCookie,
                                            LicenseInfo?.UserName ?? "-",
                                            fileDetails?.LocalFileVersionInfo?.VersionNumber ?? -1,
                                            fileDetails?.LocalFileVersionInfo?.VersionGuid,
                                            tempDocumentInfo).ConfigureAwait(false);
                                    }
                                }

                                // Runs for every successful sync, so in the workshared path the
                                // buffer may be saved a second time before the buffered data is
                                // discarded.
                                AnalyticsBuffer.Instance.Save(projectCookie, e?.Document);
                                AnalyticsStorageHelper.DiscardBufferredData(projectCookie);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The sync-manager log includes the cookie, which may be empty if the failure came
                // early.
                Managers.ClientSyncManager.Instance.AddLog(_ot.Forward(), "SoapApp", $"DocumentSynchronizedWithCentral(), ProjectGuid :{projectCookie}, Error - {ex.AllDetails()}");
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create(
                    "param: e.Document.Title", e?.Document.GetProjectNameWithExtension() ?? "-",
                    "param: e.Document.PathName", e?.Document?.PathName_normalized()
                ).CollectDocumentProperties(e.Document));
            }
            finally
            {
                // Clears the flags set before the sync on every exit path, including an
                // unauthorized license, an early return or an exception, so the updaters resume
                // after the sync.
                ParameterPromptsUpdater.SkipParameterPromptUpdater = false;
                SkipWorksetManagerUpdater = false;
                ViewportUpdater.SkipViewportUpdater = false;
                IsSyncOn = false;

                Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH = false;
                Managers.ClientSyncManager.Instance.AddLog(_ot.Forward(),  "SoapApp", $"DocumentSynchronizedWithCentral() Finally- IS_CLOSE_ON_SYNC_OPERATION_FINISH: {Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH}");

                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - DocumentSynchronizedWithCentral", () => _ot);
                }
            }
        }
        #endregion .....................................................................................

        #region OnWorksharedOperationProgressChanged ...................................................

        /// <summary>
        /// On each worksharing progress event with valid arguments, asks the sync manager to clear
        /// a blocked sync state; the returned task is not awaited.
        /// </summary>
        private void OnWorksharedOperationProgressChanged(object sender,
            WorksharedOperationProgressChangedEventArgs e)
        {
            if (e.IsValidObject)
            {
                //vs138 clear health check if synch is blocked
                Managers.ClientSyncManager.Instance.SetSyncUnblockedIfBlockedAsync().ConfigureAwait(false);
            }
        }
        #endregion .....................................................................................
    }
}
