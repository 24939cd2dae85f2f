/*
 * Handles the Revit closing, closed and worksharing-enabled events for registered documents.
 * DocumentClosing records the project and its flags in ClosingDocumentIds and evaluates
 * registration rules into RegistrationSettingsOfClosingDocument. DocumentClosed later reads both
 * to decide whether the project record is flagged for deletion, then clears session, analytics,
 * sync, notification and message state. Enabling worksharing can raise an external event to
 * register the document and adds updater triggers. Static helpers send registration settings and
 * last-saved info through MelreNixAppHelper and keep the SessionLightCache project entries in
 * step.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using Soap.License;
using Soap.Utils;
using System.Linq;
using System.Management;
using System.Security.Principal;
using Microsoft.Toolkit.Uwp.Notifications;
using Soap.Extensions;
using Soap.Mapping;
using Autodesk.Revit.ApplicationServices;
using Soap.SyncTrafficManager.Managers;
using Soap.SessionCaching;
using Soap.Models;
using ProjectInfo = Soap.Models.ProjectInfo;
using Soap.ProjectCentral;
using MelreNix.Model;
using System.IO;
using MelreNix.SignalR;
using System.Threading.Tasks;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB;
using Soap.Analytics;
using Soap.Messaging;
using Soap.WorksetManager;
using Soap.Revit.ExternalEvents;
using Soap.WorksetManager.Helpers;
using System.Security.Authentication;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// Runs before Revit closes a document. It only gathers state; the cleanup itself happens
        /// in DocumentClosed, which receives just the document id and so depends on what this
        /// handler stored.
        /// </summary>
        private void DocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            var ot = OperationTracker.NewEntry();
            try
            {
                // Resets the slot before anything else, so a value left by an earlier close is not
                // read by DocumentClosed for this document. Only OnDocumentClosing sets it again.
                RegistrationSettingsOfClosingDocument = null;
                // The copy-and-paste element list is cleared before the license check, so it is
                // emptied even when the license is not authorized.
                var copyAndPasteElements = ExecuteRuleHelper.CopyAndPasteElements;
                if (copyAndPasteElements != null && copyAndPasteElements.Any())
                    ExecuteRuleHelper.CopyAndPasteElements.Clear();

                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized("DocumentClosing()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - DocumentClosing()", () => ot);
                ClientSyncManager.Instance.AddLog(ot, "---", "Entering - DocumentClosing");
                // While an autofix is running, the flag asks the autofix to stop and the close is
                // cancelled when Revit allows it. Either way nothing is recorded, so
                // DocumentClosed finds no entry for this document and skips its cleanup.
                if (Global.IS_GUARDIAN_AUTOFIXING_INPROGRESS == true)
                {
                    Global.CANCEL_INPROGRESS_AUTOFIXING = true;
                    if (e.Cancellable) e.Cancel();
                    return;
                }

                // During processing or scanning the document is not recorded, so DocumentClosed
                // does no project cleanup for it.
                if (Global.IS_GUARDIAN_PROCESSING_OR_SCANNING == true)
                    return;

                if (e.IsValidObject && e.Document?.IsValidObject == true)
                {
                    var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                    if (workspaceInfo != null)
                    {
                        var document = DocumentInformation.Create(e.Document, null);
                        // An empty cookie means the document is not registered, so no trigger info
                        // is stored. The file size is still acquired below.
                        var projectCookie = MappingHelper.GetSoapDocumentCookie(e.Document);
                        if (!string.IsNullOrEmpty(projectCookie))
                        {
                            var project = SessionLightCache.Instance.GetProjectInfo(projectCookie, true, nameof(DocumentClosing));
                            if (project != null)
                            {
                                // Packs the project with isFamily, isProjectTemplate and
                                // isWorkshared. A null isFamily or isWorkshared becomes false, so
                                // DocumentClosed always reads plain booleans.
                                var triggerInfo = Tuple.Create(project, document.IsFamily ?? false, document.IsProjectTemplate, document.IsWorkshared ?? false);
                                // Keyed by DocumentId because DocumentClosed gets only the id and
                                // cannot read the closed document.
                                ClosingDocumentIds.Add(e.DocumentId, triggerInfo);

                                OnDocumentClosing(e.Document, workspaceInfo, projectCookie, project, triggerInfo, null);
                            }
                        }
                        // Runs whenever workspace info exists, even without a cookie. Nothing
                        // happens when there is no user session.
                        RevitSessionLocal.Instance.UserSession?.AcquireProjectFileSize(e.Document, LicenseInfo.CompanyId, projectCookie);
                    }
                }
            }
            catch (Exception exc)
            {
                // The title and normalized path are added to the exception log to identify which
                // document failed to close.
                DiagnosticLogging.Instance.LogException(exc, propertyContainer: PropertyContainer
                   .Create("param: e.Document.Title", RevitUtils.GetProjectNameWithExtension(e?.Document, "-"), "param: e.Document.PathName", e?.Document?.PathName_normalized())
                   .CollectDocumentProperties(e.Document));
            }
            finally
            {
                // The exit entry is written only when authorized, matching the entry log above.
                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - DocumentClosing()", () => ot);
                    ClientSyncManager.Instance.AddLog(ot, "---", "Exiting - DocumentClosing");
                }
            }
        }

        /// <summary>
        /// Does three things in order: sends warning-tracking data, closes the project insight
        /// view, and evaluates registration settings for the closing document. A caller that passes
        /// warningInfos skips collecting them from the document.
        /// </summary>
        void OnDocumentClosing(Document document, WorkspaceInfo workspaceInfo, string projectCookie, ProjectInfo projectInfo,
            Tuple<ProjectInfo, bool, bool, bool> infoTuple, List<WarningInfo> warningInfos)
        {
            var userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectCookie, false);
            if (userInteractionSettings?.EnableWarningTracking == true)
            {
                var warningTrackingSettings = userInteractionSettings?.WarningTrackingSettings?.WarningTrackings?.ToList();
                // Warnings are collected from the document only when none were passed in and the
                // document is still valid.
                warningInfos = warningInfos ?? (document?.IsValidObject == true ? WarningInfo.Create(document, warningTrackingSettings) : null);
                if (warningInfos?.Any() == true)
                {
                    // The update is started without awaiting, so closing does not wait for the
                    // server.
                    MelreNixAppHelper.Instance.UpdateProjectWarningsAsync(projectCookie, warningInfos);
                }
            }

            if (ProjectCentralViewModel.IsProjectInsightOpen)
            {
                // The group name is built from the company id and the project cookie guid, so only
                // this project's admin group is addressed.
                ProjectCentralViewModel.Instance.CloseDocument(SignalRGroupHelper.GetGroupName_forProjectCentralAdmins(LicenseInfo?.CompanyId, projectInfo.ProjectCookieGuid), true, true);
            }

            // With no trigger info, RegistrationSettingsOfClosingDocument stays null from the
            // reset in DocumentClosing. OnDocumentClosed then treats the document as having no
            // creation info.
            if (infoTuple != null)
            {
                var isFamily = infoTuple.Item2;

                var isProjectTemplate = infoTuple.Item3;
                var isWorkshared = infoTuple.Item4;

                var isAdmin = LicenseInfo?.IsAdminLogged;
                var isProjectAdmin = LicenseInfo?.IsProjectAdminLogged;
                if (document != null)
                {
                    // Builds the file-registration evaluation context from the project path and
                    // the document.
                    var context = ConditionEvaluationContext.PrepareFor_FileRegistrationEvaluation(projectInfo.ProjectPath, document);
                    var featureSet = FeatureConditionSet.GetFeatureSetFor(NestedConditionFeatureSetTypes.FileRegistration, false, 1);
                    // forceEvaluation re-runs the rules at close time. OnDocumentClosed only
                    // checks the result for null.
                    RegistrationSettingsOfClosingDocument = workspaceInfo?.EvaluateRulesForFileRegistrationSettingsV2(isFamily, isProjectTemplate, isWorkshared, context, featureSet, forceEvaluation: true);
                }
            }
        }

        /// <summary>
        /// A single slot shared by the closing and closed handlers. It is not per document, so it
        /// holds whatever the most recent DocumentClosing evaluated.
        /// </summary>
        private RegistrationSettings RegistrationSettingsOfClosingDocument { get; set; }
        /// <summary>
        /// async void event handler. Code after the await finishes later, but still within this
        /// handler's try block.
        /// </summary>
        private async void DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            var ot = OperationTracker.NewEntry();
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized("DocumentClosed()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - DocumentClosed()", () => ot);
                ClientSyncManager.Instance.AddLog(ot, "---", "Entering - DocumentClosed");
                if (Global.IS_GUARDIAN_PROCESSING_OR_SCANNING == true)
                    return;

                // Cleanup runs only when the close succeeded. After a failed close the entry stays
                // in ClosingDocumentIds.
                if (e.IsValidObject && e.Status == RevitAPIEventStatus.Succeeded)
                {
                    // Only documents recorded by DocumentClosing are cleaned up. Unregistered
                    // documents and closes skipped during autofix or scanning never reach here.
                    if (ClosingDocumentIds.ContainsKey(e.DocumentId))
                    {
                        var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                        if (workspaceInfo != null)
                        {
                            var triggerInfo = ClosingDocumentIds[e.DocumentId];
                            var project = triggerInfo.Item1;
                            var isFamily = triggerInfo.Item2;
                            var isProjectTemplate = triggerInfo.Item3;
                            var isWorkshared = triggerInfo.Item4;

                            var isAdmin = LicenseInfo?.IsAdminLogged;
                            var isProjectAdmin = LicenseInfo?.IsProjectAdminLogged;

                            // The entry is removed only after cleanup completes. If
                            // OnDocumentClosed throws, the catch logs it and the entry remains.
                            await OnDocumentClosed(project, isForSaveAs: false, ot);
                            ClosingDocumentIds.Remove(e.DocumentId);
                            // Cookie lookups cached for open documents are reset, so the closed
                            // document's cookie is not reused.
                            RevitSessionLocal.Instance.ResetDocumentProjectCookieCache();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                DiagnosticLogging.Instance.LogException(exc);
            }
            finally
            {
                // Whatever the outcome, the registration push button is refreshed for the document
                // that is now active. That document is null when no document is left open.
                if (sender is Autodesk.Revit.ApplicationServices.Application application)
                {
                    var uiApp = new UIApplication(application);
                    if (uiApp != null)
                    {
                        EnsureCorrectRegistrationSettingPushButton(uiApp?.ActiveUIDocument?.Document);
                    }
                }
                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - DocumentClosed()", () => ot);
                    ClientSyncManager.Instance.AddLog(ot, "---", "Exiting - DocumentClosed");
                }
            }
        }

        /// <summary>
        /// Releases everything held for a closed project. The save-as path passes isForSaveAs to
        /// avoid treating the old file as abandoned.
        /// </summary>
        private async Task OnDocumentClosed(ProjectInfo projectInfo, bool isForSaveAs, OperationTracker ot)
        {
            // Non-null means DocumentClosing evaluated registration settings for this close.
            var creationInfoExist = RegistrationSettingsOfClosingDocument != null;
            if (projectInfo != null)
            {
                if (projectInfo.ProjectMappingSetLookupId.HasValue)
                {
                    // Example: a project registered in this session but never saved has no
                    // last-saved date. If settings were evaluated at closing and this is not a
                    // save-as, it is flagged deleted and server cleanup is requested.
                    if (projectInfo.ProjectLastSavedDate.HasValue == false &&
                        creationInfoExist == true && 
                        isForSaveAs == false)
                    {
                        projectInfo.ChangeDeleteFlag();
                        perform_CleanupProjectRecord(projectInfo.ProjectMappingSetLookupId.Value);
                    }
                    // Session, analytics buffers, local project data and any active project-level
                    // command are all released for this cookie. These steps run only when the
                    // project has a mapping set lookup id.
                    RevitSessionLocal.Instance.UserSession?.MarkProjectSessionClosed(LicenseInfo.CompanyId, projectInfo.ProjectCookieGuid);
                    AnalyticsBuffer.Instance.Save(projectInfo.ProjectCookieGuid);
                    AnalyticsStorageHelper.DiscardBufferredData(projectInfo.ProjectCookieGuid);
                    RevitSessionLocal.Instance.ClearProjectData(projectInfo.ProjectCookieGuid);

                    CommandMonitor.Instance.AbandonProjectLevelActiveCommand();
                }
            }

            // Called even when projectInfo is null, in which case a null cookie is passed.
            SessionLightCache.Instance.HandleProjectClosed(projectInfo?.ProjectCookieGuid);

            // Only workshared projects end a sync session, marked as non-host.
            if (projectInfo?.IsWorkshared == true)
            {
                ClientSyncManager.Instance.AddLog(ot, "OnDocumentClose", "ProjectGuid: " + projectInfo?.ProjectCookieGuid);
                await ClientSyncManager.Instance.WorksharedSessionEnded(
                     ot.Forward(), projectInfo?.ProjectCookieGuid, isNonHost: true).ConfigureAwait(false);
            }
            if (projectInfo != null)
            {
                // Toast notifications for this company and project are removed before the SignalR
                // subscriptions are dropped.
                await WindowsToastNotificationService.RemoveNotificationsAsync(LicenseInfo!.CompanyId, projectInfo.ProjectCookieGuid).ConfigureAwait(false);
                // A project in a group is unsubscribed from group broadcasts first. It is then
                // always unsubscribed from project broadcasts, which take an empty group guid.
                if (projectInfo.HasGroupInfo)
                {
                    MessageManager.Instance.UnsubscribeSignalRForBroadcastMessages(LicenseInfo.CompanyId,
                        MessageTargetType.ProjectGroup, projectInfo.ProjectCookieGuid, projectInfo.GroupInfo.GroupGuid, ot.Forward());
                }
                MessageManager.Instance.UnsubscribeSignalRForBroadcastMessages(LicenseInfo.CompanyId,
                    MessageTargetType.Project, projectInfo.ProjectCookieGuid, string.Empty, ot.Forward());
            }
        }

        /// <summary>
        /// async void handler for when worksharing is turned on. It can queue registration and then
        /// sets up workset manager triggers and the dialog.
        /// </summary>
        private async void DocumentWorksharingEnabled(object sender, DocumentWorksharingEnabledEventArgs e)
        {
            var ot = OperationTracker.NewEntry();
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized("DocumentWorksharingEnabled()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - DocumentWorksharingEnabled", () => ot);
                var revitDocument = e.GetDocument();
                if (revitDocument == null)
                    return;

                // Nothing is done if the document still reports as not workshared.
                if (revitDocument.IsWorkshared == false)
                    return;

                if (e.IsValidObject && revitDocument.IsValidObject)
                {
                    // Only documents without a cookie, meaning not yet registered, are checked
                    // against the auto-registration rules.
                    if (string.IsNullOrEmpty(MappingHelper.GetSoapDocumentCookie(revitDocument)))
                    {
                        var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                        var documentInfo = DocumentInformation.Create(revitDocument);

                        // A non-null setting means a rule matched. Registration is then deferred
                        // to an external event, which Revit runs later in its own API context.
                        if (GetRegistrationSettingForStatisfyingRule(workspaceInfo, documentInfo, revitDocument, true) != null)
                        {
                            // Set before the event is raised so the workset dialog is suppressed
                            // when registration happens.
                            Global.SUPPRESS_WORKSET_DIALOG_ON_WORKSHARING_ENABLEING = true;

                            // The event is not raised again while one is still pending, so one
                            // registration request is queued at a time.
                            if (!RegisterGuardianOnEnablingWorksharingExternalEvent.IsPending)
                            {
                                RegisterGuardianOnEnablingWorksharedExternalEvent.Options.ProjectDocument = revitDocument;
                                RegisterGuardianOnEnablingWorksharingExternalEvent.Raise();
                            }
                        }
                    }
                    // Runs for every valid workshared document. The helper returns at once if the
                    // document still has no cookie.
                    await RegisterTiggersAndShowWorksharingEnabledView(revitDocument, true).ConfigureAwait(false);
                }
            }
            catch (Exception exc)
            {
                DiagnosticLogging.Instance.LogException(exc);
            }
            finally
            {
                if (LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - DocumentWorksharingEnabled", () => ot);
                }
            }
        }

        /// <summary>
        /// Adds updater triggers and, when prompts are active, shows the worksharing view. Returns
        /// immediately for documents without a cookie.
        /// </summary>
        public static async Task RegisterTiggersAndShowWorksharingEnabledView(Document revitDocument, bool setSkipDialogFlag)
        {
            var projectCookie = MappingHelper.GetSoapDocumentCookie(revitDocument);
            if (string.IsNullOrEmpty(projectCookie))
                return;

            var userInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectCookie);
            // Triggers and the view depend on the workset manager tool being enabled in the
            // applicable user interaction settings.
            if (userInteractionSettings?.EnableWorksetManagerTool == true)
            {
                ExecuteUpdaterTriggers(revitDocument);
                if (GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                {
                    // The suppress flag is set only when the caller asks for it.
                    // DocumentWorksharingEnabled passes true.
                    if (setSkipDialogFlag)
                        Global.SUPPRESS_WORKSET_DIALOG_ON_WORKSHARING_ENABLEING = true;
                    WorksetManagerHelper.ShowWorksharingEnableView(revitDocument);

                    // The workset manager event is raised only when it is not already pending, so
                    // it is queued at most once.
                    if (!WorksharingEnableForWorksetManagerEvent.IsPending)
                    {
                        WorksharingEnableForWorksetManagerEvent.Raise();
                    }
                }
            }
            // Runs regardless of the settings above, so the cached project is marked workshared
            // once worksharing is enabled.
            SessionLightCache.Instance.GetProjectInfo(projectCookie, true, nameof(RegisterTiggersAndShowWorksharingEnabledView)).IsWorkshared = true;
        }

        /// <summary>
        /// Registers Revit updater triggers for a document, plus element and workset pairs for its
        /// cookie. Each updater gets triggers only if its id is set.
        /// </summary>
        public static void ExecuteUpdaterTriggers(Document document)
        {
            var projectCookieGuid = MappingHelper.GetSoapDocumentCookie(document);

            RevitSessionLocal.Instance.AddNewElementsWorksetPairs(document, projectCookieGuid);

            // Both updater ids must exist because they share the same filter.
            if (NewElementUpdaterId != null && ChangedElementUpdaterId != null)
            {
                IList<ElementFilter> filters = new List<ElementFilter>();
                // The multi-category filter may be null. ImportInstance is always added, so the OR
                // filter has one or two members.
                var multiCategories = GetElementMultiCategoryFilters(document);
                if (multiCategories != null)
                    filters.Add(multiCategories);
                filters.Add(new ElementClassFilter(typeof(ImportInstance)));
                var multiFilter = new LogicalOrFilter(filters);
                // The new-element updater fires on additions. The changed-element updater fires on
                // additions and on changes to ELEM_PARTITION_PARAM, Revit's workset parameter.
                UpdaterRegistry.AddTrigger(NewElementUpdaterId, multiFilter, Element.GetChangeTypeElementAddition());
                UpdaterRegistry.AddTrigger(ChangedElementUpdaterId, multiFilter, Element.GetChangeTypeElementAddition());
                UpdaterRegistry.AddTrigger(ChangedElementUpdaterId, multiFilter,
                    Element.GetChangeTypeParameter(new ElementId(BuiltInParameter.ELEM_PARTITION_PARAM)));
            }

            // The pasted-element updater fires on deletion of model groups, detail groups, and one
            // more category given by its raw numeric value.
            if (PastedElementUpdaterId != null)
            {
                ElementCategoryFilter cat1 = new ElementCategoryFilter(BuiltInCategory.OST_IOSModelGroups);
                UpdaterRegistry.AddTrigger(PastedElementUpdaterId, cat1, Element.GetChangeTypeElementDeletion());

                ElementCategoryFilter cat3 = new ElementCategoryFilter(BuiltInCategory.OST_IOSDetailGroups);
                UpdaterRegistry.AddTrigger(PastedElementUpdaterId, cat3, Element.GetChangeTypeElementDeletion());

                ElementCategoryFilter cat4 = new ElementCategoryFilter((BuiltInCategory)(-2000072));
                UpdaterRegistry.AddTrigger(PastedElementUpdaterId, cat4, Element.GetChangeTypeElementDeletion());
            }
        }

        /// <summary>
        /// Returns true only for paths under the user's AppData parent or ProgramData that also
        /// contain one of two fixed substrings.
        /// </summary>
        private bool CheckPathFor_ToIgnoreList(string filePathString)
        {
            var ignoreFile = false;
            try
            {
                if (!string.IsNullOrEmpty(filePathString))
                {
                    // The parent of the roaming ApplicationData folder is AppData. This lets one
                    // prefix cover both its Local and Roaming subfolders.
                    var appDataParent = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData))
                        .FullName;
                    var commonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                    var filePath = Path.GetFullPath(filePathString);
                    var appDataParentFullPath = Path.GetFullPath(appDataParent);
                    var commonAppDataFullPath = Path.GetFullPath(commonAppDataPath);

                    // Paths are normalized with GetFullPath and compared case-insensitively, so
                    // different casing or relative segments still match.
                    if (filePath.StringStartsWith(appDataParentFullPath, ignoreCase: true) ||
                        filePath.StringStartsWith(commonAppDataFullPath, ignoreCase: true))
                    {
                        // The substring checks lowercase the path, so case in the file path does
                        // not matter.
                        if (filePath.ToLowerInvariant().Contains("unifi"))
                            ignoreFile = true;

                        if (filePath.ToLowerInvariant().Contains("availrevit"))
                            ignoreFile = true;
                    }
                }
            }
            catch
            {
            }
            // Empty input, or any exception from path handling, gives false.
            return ignoreFile;
        }

        /// <summary>
        /// Starts the server cleanup for the project id and does not wait for it to finish.
        /// </summary>
        private void perform_CleanupProjectRecord(int projectId)
        {
            var voidResult = MelreNixAppHelper.Instance.CleanupProjectRecordAsync(projectId);
        }

        /// <summary>
        /// Pushes registration settings to the server, then applies them to the cached open
        /// project: config, mapset, administrators and, for non-family documents, a workset set.
        /// </summary>
        public static async Task UpdateProjectRegistrationSettings(Document revitDocument, string projectCookie, RegistrationSettings autoRegisterSettings)
        {
            // Blocks until the server update returns.
            var result = MelreNixAppHelper.Instance.UpdateProjectRegistrationSettings(projectCookie, autoRegisterSettings).ConfigureAwait(false).GetAwaiter().GetResult();
            ProjectInfo openProject = null;
            if (result?.Project != null)
            {
                // A project returned by the server replaces the cached entry, so the read below
                // sees the server's version.
                SessionLightCache.Instance.AddOrReplace_ProjectInfo(result.Project);
            }

            openProject = SessionLightCache.Instance.GetProjectInfo(projectCookie, false, nameof(UpdateProjectRegistrationSettings));
            if (openProject != null)
            {
                // Initialized before the abstract settings' administrators are cleared and
                // refilled below.
                openProject.InitializeAbstractSetting();

                // Ordinal comparison. The config is fetched and changed only when the guid
                // differs.
                if (!string.Equals(autoRegisterSettings.ProjectConfigGuid, openProject.ProjectConfigGuid))
                {
                    var projectConfig = await SessionLightCache.Instance.GetProjectConfigAsync(autoRegisterSettings.ProjectConfigGuid, true).ConfigureAwait(false);
                    openProject.ChangeProjectConfig(projectConfig);
                }
                // Example: settings with no mapset id and a project with mapset 5 call
                // ChangeMapset(null). Equal ids leave the mapset untouched.
                if (autoRegisterSettings.MapsetId != openProject.MappingSet?.Id)
                {
                    if (autoRegisterSettings.MapsetId.HasValue)
                    {
                        var mapset = SessionLightCache.Instance.GetMapset(autoRegisterSettings.MapsetId.Value, true);
                        openProject.ChangeMapset(mapset);
                    }
                    else
                        openProject.ChangeMapset(null);
                }


                // Both administrator lists are cleared first. If Email is null they stay empty, so
                // the settings replace rather than merge.
                openProject.ProjectSettings?.Administrators?.Clear();
                openProject.ProjectSettingsAbstract?.Administrators?.Clear();
                if (autoRegisterSettings.Email != null)
                {
                    // Each entry WhereNN yields becomes an administrator stamped with the current
                    // UTC time, in both lists.
                    autoRegisterSettings.Email.WhereNN().ToList().ForEach(x =>
                    {
                        openProject.ProjectSettings.Administrators.Add(ProjectAdministrator.Create(x, DateTime.UtcNow));
                    });
                    autoRegisterSettings.Email.WhereNN().ToList().ForEach(x =>
                    {
                        openProject.ProjectSettingsAbstract.Administrators.Add(ProjectAdministrator.Create(x, DateTime.UtcNow));
                    });
                }

                // A workset set is saved only for non-family documents, using the first workspace
                // set whose SetGuid matches.
                if (!string.IsNullOrEmpty(autoRegisterSettings.WorksetSetGuid) && !revitDocument.IsFamilyDocument)
                {
                    var workspaceInfo = SessionLightCache.Instance.GetWorkspaceInfo();
                    if (workspaceInfo?.WorkspaceSettings?.WorksetManagerSetting?.SetsSettings != null)
                    {
                        var setsSetting = workspaceInfo?.WorkspaceSettings?.WorksetManagerSetting?.SetsSettings?.Where(x => string.Equals(x.SetGuid, autoRegisterSettings.WorksetSetGuid)).FirstOrDefault();
                        if (setsSetting != null)
                        {
                            WorksetManagerHelper.SaveSetInfoToProject(revitDocument, setsSetting, Properties.Resources.WorksetManagerView_ProcessAction_TransactionName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records a save for a registered, active document that has a path. It updates the cached
        /// project and sends the last-saved info to the server. All exceptions are swallowed.
        /// </summary>
        public static void UpdateLastSavedDate(Document document, bool awaitOperation = true)
        {
            try
            {
                if (RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(document))
                {
                    var projectCookie = MappingHelper.GetSoapDocumentCookie(document);
                    // An unsaved document has no PathName, so nothing is recorded for it.
                    if (!string.IsNullOrEmpty(projectCookie) && !string.IsNullOrEmpty(document.PathName))
                    {
                        var openProject = SessionLightCache.Instance.GetProjectInfo(projectCookie, true, nameof(UpdateLastSavedDate));
                        if (openProject != null)
                        {
                            openProject.ProjectLastSavedDate = DateTime.UtcNow;
                            openProject.ProjectLastSavedByName = LicenseInfo?.UserName ?? "-";

                            // The Revit version is filled in only when none is stored yet.
                            if (string.IsNullOrWhiteSpace(openProject.LastUsedRevitVersion))
                            {
                                openProject.LastUsedRevitVersion = RevitVersionName;
                            }
                        }


                        // Runs even when no cached project was found, and blocks until the server
                        // call returns.
                        var docInfo = performUpdateLastSaveDate(document, projectCookie, document.Application.VersionName);
                        if (docInfo != null && openProject != null)
                        {
                            // The file size measured for the server update is copied to the cached
                            // project.
                            openProject.LatestFileSize = docInfo.FileSize;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Synchronous wrapper that blocks on the async update and returns the DocumentInformation
        /// it built.
        /// </summary>
        private static DocumentInformation performUpdateLastSaveDate(Document document, string projectCookie, string versionName)
        {
            var task = perform_UpdateLastSaveDateAsync(document, projectCookie, versionName).ConfigureAwait(false);
            return task.GetAwaiter().GetResult();
        }
        /// <summary>
        /// Builds the document info once and returns it, so the caller can read the file size that
        /// was sent.
        /// </summary>
        private static async Task<DocumentInformation> perform_UpdateLastSaveDateAsync(Document document, string projectCookie, string versionName)
        {
            var docInfo = DocumentInformation.Create(document);
            await MelreNixAppHelper.Instance.UpdateLastSavedInfoAsync2(projectCookie, versionName, docInfo)
                .ConfigureAwait(false);
            return docInfo;
        }
        /// <summary>
        /// Runs ValidateDocumentCookie on every document Revit has open, only if the application
        /// object is still valid.
        /// </summary>
        public static void ValidateAllOpenDocuments(Autodesk.Revit.ApplicationServices.Application RevitApp)
        {
            if (RevitApp?.IsValidObject == true)
            {
                foreach (Document document in RevitApp.Documents)
                {
                    ValidateDocumentCookie(document, true, null, false, true);
                }
            }
        }

        /// <summary>
        /// For workshared documents with a cookie, acts on a ReassignCookie verification result. It
        /// either moves the document to the project found by path or clears its cookie.
        /// </summary>
        private static void ValidateAndCorrectWorksharedForIndividualUser(Document document, string cookieGuid, DocumentInformation docInfo, out string currentCookieInProject)
        {
            // Stays null unless the cookie is cleared below.
            currentCookieInProject = null;
            if (document.IsWorkshared == true && !string.IsNullOrWhiteSpace(cookieGuid))
            {
                var verificationResult = PerformVerification(cookieGuid, docInfo);
                // Other action types leave the document and the out value unchanged.
                if (verificationResult.ActionType == MelreNix.Enum.DocumentVerificationResultActionType.ReassignCookie)
                {
                    // if we don't find the project in the cache, but we do find a document with the exact document path! it's probably the old document.
                    if (verificationResult.ProjectInfoMatchingByPath != null)
                    {
                        // Forces the matching project's cookie guid onto the document.
                        MappingHelper.SetOrGenerateSoapDocumentCookie(document, forceToCreate: true, verificationResult.ProjectInfoMatchingByPath.ProjectCookieGuid);
                    }
                    else
                    {
                        // The removed cookie is returned to the caller before it is cleared from
                        // the document.
                        currentCookieInProject = cookieGuid;
                        MappingHelper.ClearGuaridanCookie_remove(document);
                    }
                }
            }
        }

    }
}
