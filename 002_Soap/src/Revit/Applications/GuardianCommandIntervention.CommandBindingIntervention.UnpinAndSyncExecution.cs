/*
 * Decides whether intercepted Revit commands may proceed, returning true to let Revit run the
 * command and false to stop it. Group protection checks the current selection against enabled
 * Prevent flags and collects a lowercase name for each restricted category found. Unpin handling
 * clears protected pin data for admins, or hands non-admins and admins simulating user behaviour
 * to ProcessUnpinCommand. Sync handling, when sync management is enabled and the machine is
 * online, goes through OpenSyncAndModifySettings. That method may show a dialog, wait for
 * approval, or unbind, re-post and later rebind the Revit sync command through the shared one-shot
 * external event.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using static Soap.Mapping.MelreNixAppHelper;
using Autodesk.Revit.UI.Events;
using Soap;
using System.Windows;
using Soap.Mapping;
using Soap.Properties;
using System.Threading;
using Soap.Extensions;
using Soap.Models;
using FastCloner;
using Soap.ProtectedPins;
using Soap.Revit.ExternalEvents;
using Soap.SyncTrafficManager;
using Soap.SyncTrafficManager.Managers;

namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        public partial class CommandBindingIntervention
        {
            #region Methods

            /// <summary>
            /// Each enabled Prevent flag is tested on its own, so one selection can add several
            /// names. Example: a selection holding a Grid and a Level, with PreventGrids and
            /// PreventLevels on, adds two names and returns true. When protection is off, the
            /// document is null or the selection settings are null, the result is false with an
            /// empty list.
            /// </summary>
            bool isRestrictedElementSelected(UserInteractionSettings userInteraction, Document document, out List<string> restrictedCommandNames)
            {
                // The out list is assigned before any check so callers get a non-null list on
                // every return path.
                restrictedCommandNames = new List<string>();
                var retVal = false;
                var groupProtectionElementSelection = userInteraction.GroupProtectionSetting?.GroupProtectionElementSelection;
                // The nullable EnableGroupProtection is treated as off when null, as are all the
                // nullable Prevent flags below.
                if ((userInteraction.EnableGroupProtection ?? false) && document != null && groupProtectionElementSelection != null)
                {
                    // A UIDocument is wrapped around the document only to read the user's current
                    // selection ids.
                    var uiDoc = new UIDocument(document);
                    var selectedElementIds = uiDoc.Selection.GetElementIds().ToList();

                    // This query is lazy, so each Any below enumerates it again and calls
                    // GetElement again. An id that does not resolve gives null, which the type
                    // patterns below reject.
                    var selectedElements = selectedElementIds.Select(x => document.GetElement(x));

                    if (groupProtectionElementSelection.PreventAreaBoundaryLine ?? false)
                    {
                        if (selectedElements.Any(x => x is AreaBoundaryLine))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_AreaBoundaryLine.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventCADImports ?? false)
                    {
                        if (selectedElements.Any(x => x is ImportInstance))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_CADImports.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventDetailCategories ?? false)
                    {
                        // Only family instances whose category is Detail Components count; a null
                        // Category fails the property pattern instead of throwing.
                        if (selectedElements.Any(x => x is FamilyInstance { Category.Id.IntegerValue: (int)BuiltInCategory.OST_DetailComponents }))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_DetailItems.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventDetailLines ?? false)
                    {
                        if (selectedElements.Any(x => x is DetailLine))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_DetailLines.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventAnnotation ?? false)
                    {
                        if (selectedElements.Any(x => x is IndependentTag))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_Annotations.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventDetailGroups ?? false)
                    {
                        // Detail groups are told apart from model groups by the category of their
                        // GroupType; the model-group check further down uses the same pattern with
                        // the model-group category.
                        if (selectedElements.Any(x => x is Group { GroupType.Category.Id.IntegerValue: (int)BuiltInCategory.OST_DetailGroups }))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_DetailGroups.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventGrids ?? false)
                    {
                        if (selectedElements.Any(x => x is Grid))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_Grids.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventHostedElementsWithoutHost ?? false)
                    {
                        // Collects the host of each selected family instance, leaving out level
                        // hosts, so level-based families never count as hosted here.
                        var selectedHostedElement = selectedElements.Select(x => (x as FamilyInstance)?.Host)
                            .Where(x => x != null && x is not Level);
                        var selectedWithoutIDsHostElements = selectedHostedElement?.Select(x => x?.Id).WhereNN().ToList();
                        // Flags a hosted element whose host is not also selected. Example: a door
                        // selected without its wall gives the wall id, which is not in
                        // selectedElementIds, so the name is added; selecting the wall too clears
                        // the case.
                        if (selectedWithoutIDsHostElements.Any(x => !selectedElementIds.Contains(x)))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_HostedWithoutHost.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventImagesAndPDFs ?? false)
                    {
                        if (selectedElements.Any(x => x is ImageInstance))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_ImagesAndPDFs.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventInPlaceFamilies ?? false)
                    {
                        // The in-place check reads the element's type. For a null element, or one
                        // whose type id does not resolve to a FamilySymbol, the element does not
                        // match.
                        if (selectedElements.Any(x => x != null && document.GetElement(x.GetTypeId()) is FamilySymbol { Family.IsInPlace: true }))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_InPlaceFamilies.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventLevels ?? false)
                    {
                        if (selectedElements.Any(x => x is Level))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_Levels.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventLineBasedFamilies ?? false)
                    {
                        // The placement type comes from the instance's symbol family;
                        // non-instances and missing symbols become null and are filtered out
                        // first.
                        if (selectedElements.Select(x => (x as FamilyInstance)?.Symbol?.Family?.FamilyPlacementType)
                            .Where(x => x != null).Any(x => x == FamilyPlacementType.CurveBased
                                                                    || x == FamilyPlacementType.CurveDrivenStructural
                                                                    || x == FamilyPlacementType.CurveBasedDetail))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_LineBasedFamilies.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventModelGroups ?? false)
                    {
                        if (selectedElements.Any(x => x is Group { GroupType.Category.Id.IntegerValue: (int)BuiltInCategory.OST_IOSModelGroups }))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_ModelGroups.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventReferencePlanes ?? false)
                    {
                        if (selectedElements.Any(x => x is ReferencePlane))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_ReferencePlanes.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventRevitLink ?? false)
                    {
                        if (selectedElements.Any(x => x is RevitLinkInstance))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_RevitLinks.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventRooms ?? false)
                    {
                        if (selectedElements.Any(x => x is Room))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_Rooms.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventRoomSeparationLines ?? false)
                    {
                        // Room separation lines are recognised as curve elements in the room
                        // separation line category; other curve elements with other categories are
                        // left alone.
                        if (selectedElements.Any(x => x is CurveElement { Category.Id.IntegerValue: (int)BuiltInCategory.OST_RoomSeparationLines }))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_RoomSeparationLine.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventSpaceSeparationLine ?? false)
                    {
                        // Same test as for room separation lines, using the MEP space separation
                        // line category instead.
                        if (selectedElements.Any(x => x is CurveElement { Category.Id.IntegerValue: (int)BuiltInCategory.OST_MEPSpaceSeparationLines }))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_SpaceSeparationLine.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventScopeBoxes ?? false)
                    {
                        if (selectedElements.Any(x => x is ScopeBox))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_ScopeBoxes.ToLower());
                            retVal = true;
                        }
                    }
                    if (groupProtectionElementSelection.PreventShaftOpenings ?? false)
                    {
                        // Only openings in the shaft opening category match, so other Opening
                        // elements are not restricted by this flag.
                        if (selectedElements.Any(x => x is Opening { Category.Id.IntegerValue: (int)BuiltInCategory.OST_ShaftOpening }))
                        {
                            restrictedCommandNames.Add(Soap.Properties.Resources.GroupProtection_Command_ShaftOpenings.ToLower());
                            retVal = true;
                        }
                    }
                }
                // True as soon as any single enabled check matched.
                return retVal;
            }

            /// <summary>
            /// The returned value comes only from the logging call; the command watch is started
            /// after it whatever that value is.
            /// </summary>
            bool LogUserEventAsMonitorAndSendEmail(Document document, string overrideSource, InterventionModeType interventionModeType)
            {
                var retVal = LogToUserEventAndSendEmail(document, overrideSource, interventionModeType);
                CommandMonitor.Instance.WatchFor(document, MasterPostableCommandSetting);
                return retVal;
            }

            /// <summary>
            /// Starts from false, and any exception is caught and logged with retVal still false,
            /// so a failure blocks the unpin. Entry and exit are logged under the same tracker
            /// entry.
            /// </summary>
            bool Binding_Execute_Unpin(Document document)
            {
                var ot = OperationTracker.NewEntry();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - Binding_Execute_Unpin", () => ot);
                var retVal = false;

                try
                {
                    // The returned items are tested by type below (View, FamilySymbol and so on),
                    // so they hold elements rather than raw ids.
                    var ids = GetSelectedElements(document);
                    var projectGuid = document.GetSoapDocumentCookie();
                    // Admin rights are looked up per project, keyed by the document's cookie
                    // value.
                    var isAdminPriv = RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectGuid);
                    // Real admin flow: admins not simulating user experience skip the protected
                    // pin check entirely.
                    if (isAdminPriv && !GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins)
                    {
                        // Clear protected pin info from the selected elements.
                        PinExtensibleStorageHelper.ClearProtectedPinInfoFromDocument(document, ids);
                        // A null selection makes this test false, so an admin with nothing
                        // selected gets true.
                        if (ids?.Any(x => x is View || x is ViewSchedule || x is FamilySymbol || x is GroupType) ?? false)
                        {
                            retVal = false;       // Do not let admin unpin elements of certain categories.
                        }
                        else
                        {
                            retVal = true;        // Let Revit go ahead with Unpin operation for Admin.
                        }
                    }
                    else if (!isAdminPriv ||
                        (isAdminPriv && GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins))
                    {
                        // let Pinned Check go ahead if :
                        // 1. Non-Admin user is unpinning
                        // 2. Admin selected experience for "Simulate Admin Behavior" setting.
                        var isProtectedPinFound = ids?.Select(x => x.GetProtectedPinInfoObject())?.Any(x => x != null) ?? false;
                        // isProtectedPinFound is true when any selected item carries protected pin
                        // info and false for a null selection. ProcessUnpinCommand makes the
                        // decision, receiving this flag and false as its last argument.
                        retVal = GuardianCommandIntervention.Instance.ProcessUnpinCommand(document,
                            ids, InterventionSettings, PostableCommand, MasterPostableCommandSetting, isProtectedPinFound, false);
                        // Only a refused unpin that involved protected pins records the active
                        // view info and logs the command as cancelled.
                        if (isProtectedPinFound && !retVal)
                        {
                            GetDocumentActiveViewInfo(document, MasterPostableCommandSetting);
                            CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so the caller receives false.
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
                }
                finally
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - Binding_Execute_Unpin", () => ot);
                }
                return retVal;
            }

            /// <summary>
            /// Resets the close-on-finish flag before every sync attempt and logs the reset value.
            /// Without sync management, or offline, it returns true and marks the sync as handled
            /// by Revit; otherwise the result comes from OpenSyncAndModifySettings.
            /// </summary>
            bool Binding_Execute_Sync(Document document, UIApplication uiApplication, string commandName)
            {
                var ot = OperationTracker.NewEntry();
                Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH = false;
                ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"Binding_Execute_Sync() - IS_CLOSE_ON_SYNC_OPERATION_FINISH: {Global.IS_CLOSE_ON_SYNC_OPERATION_FINISH}");
                var retVal = false;
                // Called for its side effects only; the returned selection is discarded.
                GetSelectedElements(document);
                var projectGuid = document.GetSoapDocumentCookie();
                var applicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document, false);
                // A null settings object, or a null EnableSyncManagement, counts as disabled and
                // falls to the Revit path.
                if ((applicableUserInteractionSettings?.EnableSyncManagement ?? false) && InternetConnection.IsConnectedToInternet())
                {
                    // Defaults to this binding's own settings; the two sync command ids switch to
                    // the settings of the matching sync binding.
                    var _postableCommandSettings = MasterPostableCommandSetting;
                    // string.Equals here is an ordinal, case-sensitive comparison, so a command
                    // name differing only in case keeps the default settings.
                    if (string.Equals(commandName, SYNC_COMMNAD_ID))
                    {
                        _postableCommandSettings = GuardianCommandIntervention.Instance.CommandBinding_SyncProject.MasterPostableCommandSetting;
                    }
                    else if (string.Equals(commandName, SYNC_COMMNAD_ID_SHORTCUT))
                    {
                        _postableCommandSettings = GuardianCommandIntervention.Instance.CommandBinding_SyncProject_Shortcut.MasterPostableCommandSetting;
                    }
                    retVal = OpenSyncAndModifySettings(document, uiApplication, projectGuid, applicableUserInteractionSettings, _postableCommandSettings, ot.Forward(), commandName);
                }
                else
                {
                    // Lets Revit run the sync and records that Revit, not sync management, handled
                    // it.
                    retVal = true;
                    Global.IS_SYNC_OPERATION_HANDLED_BY_REVIT = true;
                }
                return retVal;
            }

            /// <summary>
            /// Returns true to let Revit sync and false to stop it. Paused feature, missing manager
            /// or settings, Monitor mode and any exception all return true. Sign-out, a shown
            /// dialog, an approval wait and a hand-off to a re-posted command return false. When
            /// the approval wait yields SyncWarning it calls itself without commandName and ignores
            /// that call's result.
            /// </summary>
            public static bool OpenSyncAndModifySettings(Document document, UIApplication uiApplication, string projectGuid, UserInteractionSettings applicableUserInteractionSettings, PostableCommandSettings postableCommandSettings, OperationTracker ot, string commandName = null)
            {
                var retVal = false;
                ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"Entering OpenSyncAndModifySettings, projectGuid:{projectGuid}");
                // When sync traffic control is paused the method skips all checks and lets Revit
                // sync.
                if (GuardianPausedFeatureFlags.IsSyncWithCentralTrafficControlActive)
                {
                    try
                    {
                        var psm = ClientSyncManager.Instance.GetProjectSyncManager(projectGuid);
                        // Sign-out case: mark the current intent as signed out, update it, remove
                        // the sync bindings and refuse the command.
                        if (GuardianCommandIntervention.Instance.CheckIfUserSignedOutFromRevitAppForCloudModel(document))
                        {
                            ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"OpenSyncAndModifySettings - User signout case");
                            if (psm != null && psm.CurrentSyncIntent != null)
                            {
                                psm.CurrentSyncIntent.IsUserSignedOut = true;
                                psm.CurrentSyncIntent.RefreshStatusProperties();
                                // ConfigureAwait(true) followed by GetAwaiter().GetResult() blocks
                                // the calling thread until the signed-out update has finished.
                                var result = Soap.Mapping.MelreNixAppHelper.Instance.UpdateIsUserSignedOutAsync(psm.CurrentSyncIntent).ConfigureAwait(true);
                                result.GetAwaiter().GetResult();
                            }
                            var uiApplicationToProcess = new UIApplication(document.Application);
                            // syncTypeExecuted is false only for the shortcut id. Example: with
                            // the shortcut id, the modify bindings are unregistered with false and
                            // the sync-now bindings with true; any other name gives the reverse.
                            var syncTypeExecuted = string.Equals(commandName, SYNC_COMMNAD_ID_SHORTCUT) ? false : true;
                            GuardianCommandIntervention.Instance.UnregisterSyncModifyCommandBindings(uiApplicationToProcess, syncTypeExecuted);
                            GuardianCommandIntervention.Instance.UnregisterSyncNowCommandBindings(uiApplicationToProcess, !syncTypeExecuted);
                            return false;
                        }
                        else if (psm != null && psm.SyncManagementSettings != null)
                        {
                            // Create returns null when no dialog is needed; a non-null model means
                            // the dialog is shown in the mode it was built for.
                            var syncAndModifySettingsViewModel = SyncAndModifySettingsViewModel.Create(document, uiApplication, projectGuid, SyncInterventionMode.SyncWarning, null, ot.Forward());
                            if (syncAndModifySettingsViewModel != null)
                            {
                                ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"OpenSyncAndModifySettings - viewModel != null; conflict detected, show conflict mode in SyncAndModifySettingsView()");
                                // The view model needs its window and the window its DataContext
                                // before ShowDialog, which blocks until the dialog closes; retVal
                                // stays false either way.
                                var syncAndModifySettingsView = new SyncAndModifySettingsView(syncAndModifySettingsViewModel.HideCloseButton);
                                syncAndModifySettingsViewModel.AssociatedWindow = syncAndModifySettingsView;
                                syncAndModifySettingsView.DataContext = syncAndModifySettingsViewModel;
                                syncAndModifySettingsView.ShowDialog();
                            }
                            else
                            {
                                ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"OpenSyncAndModifySettings - viewModel == null; SyncAndModify dialog not to be shown");
                                // The command watch is reset before deciding how to proceed
                                // without the dialog.
                                CommandMonitor.Instance.ResetWatch();
                                // In Monitor mode the sync goes through to Revit while before-data
                                // and a Monitor event are recorded for it.
                                if (applicableUserInteractionSettings.SyncManagementSettings.ProtectionModeEnum == InterventionModeType.Monitor)
                                {
                                    retVal = true;// passing execution to Revit
                                    ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"Passed control to Revit, SyncManagementSettings ProtectionModeEnum: {applicableUserInteractionSettings.SyncManagementSettings.ProtectionModeEnum}");
                                    CommandMonitor.Instance.CaptureBeforeData(document, postableCommandSettings);
                                    CommandMonitor.Instance.UpdateIntermediateUserEventInfo(string.Empty, InterventionModeType.Monitor.ToString(), null, string.Empty, string.Empty, string.Empty, null, InterventionModeType.Monitor);
                                }
                                else
                                {
                                    var lockDocumentAndSync = false;
                                    // Only the sync-now shortcut locks the document while waiting
                                    // for approval.
                                    if (!string.IsNullOrEmpty(commandName) && string.Equals(commandName, SYNC_COMMNAD_ID_SHORTCUT)) { lockDocumentAndSync = true; }

                                    // The approval wait runs only with no intent or an invalid
                                    // approval; with a valid approval nothing more happens here
                                    // and the result stays false.
                                    if (psm != null && (psm.CurrentSyncIntent == null || !psm.CurrentSyncIntent.IsApprovalOrPreApprovalValid()))
                                    {
                                        // The three out values are what was sent to the backend;
                                        // they are passed on to SetSyncWithRevit if Revit is to
                                        // sync.
                                        var interventionMode = ClientSyncManager.Instance.ShowApprovalWaitIndicator(projectGuid, lockDocumentAndSync, out var projectGuid_SentToBackend,
                                            out var centralModelPath_SentToBackend, out var nrsSessionUID_SentToBackend, ot.Forward());
                                        if (interventionMode == SyncInterventionMode.SyncWarning)
                                        {
                                            // The recursive call omits commandName, so that pass
                                            // treats the command as Synchronize and Modify
                                            // Settings; its return value is not used.
                                            OpenSyncAndModifySettings(document, uiApplication, projectGuid, applicableUserInteractionSettings, postableCommandSettings, ot.Forward());
                                        }
                                        else if (interventionMode == SyncInterventionMode.SyncWithRevit)
                                        {
                                            // The current command is refused and the sync is
                                            // recorded as going to Revit with the values sent to
                                            // the backend.
                                            retVal = false;
                                            ClientSyncManager.Instance.SetSyncWithRevit(projectGuid, true, projectGuid_SentToBackend, centralModelPath_SentToBackend, nrsSessionUID_SentToBackend);

                                            // Deferred to the external event: unbind the matching
                                            // sync command first so the re-posted command is not
                                            // routed back through this binding, then post the
                                            // matching Revit command.
                                            ActOnceFreeExternalEvent.Options.AddAction(() =>
                                            {
                                                RevitCommandId commandIdToProcess;

                                                if (!string.IsNullOrEmpty(commandName) && string.Equals(commandName, SYNC_COMMNAD_ID_SHORTCUT))
                                                {
                                                    ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"UnregisterSyncNowCommandBindings");
                                                    GuardianCommandIntervention.Instance.UnregisterSyncNowCommandBindings(null, false);
                                                    commandIdToProcess = RevitCommandId.LookupPostableCommandId(PostableCommand.SynchronizeNow);
                                                }
                                                else
                                                {
                                                    ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"UnregisterSyncAndModifyCommandBindings");
                                                    GuardianCommandIntervention.Instance.UnregisterSyncModifyCommandBindings(null, false);
                                                    commandIdToProcess = RevitCommandId.LookupPostableCommandId(PostableCommand.SynchronizeAndModifySettings);
                                                }

                                                // The UIApplication is reached through a new
                                                // UIDocument around the same document.
                                                var uiApp = new UIDocument(document).Application;

                                                // When the command cannot be posted nothing is
                                                // posted and the bindings removed above stay
                                                // unregistered.
                                                if (uiApp.CanPostCommand(commandIdToProcess))
                                                {
                                                    ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"PostCommand CommandID: {commandIdToProcess}");
                                                    uiApp.PostCommand(commandIdToProcess);

                                                    // Rebinding is queued as a second action, so it runs
                                                    // on a later raise of the event and not within this
                                                    // one.
                                                    ActOnceFreeExternalEvent.Options.AddAction(() =>
                                                    {
                                                        var ott = ot.Forward();
                                                        // A fresh forwarded tracker entry logs the rebinding
                                                        // step apart from the posting step.
                                                        ClientSyncManager.Instance.AddLog(ott, "GuardianCommandIntervention", $"Register CommandName: {commandName}");
                                                        if (!string.IsNullOrEmpty(commandName) && string.Equals(commandName, SYNC_COMMNAD_ID_SHORTCUT))
                                                        {
                                                            GuardianCommandIntervention.Instance.RegisterSyncNowCommandBindings(document);
                                                        }
                                                        else
                                                        {
                                                            GuardianCommandIntervention.Instance.RegisterSyncModifyCommandBindings(document);
                                                        }
                                                    });
                                                    // Raises the event again so the queued rebinding
                                                    // action can run.
                                                    SoapApplication.ActOnceFreeExternalEvent.CheckAndRaise();
                                                }
                                            });
                                            // Raises the shared event so the unbind-and-post
                                            // action queued above runs.
                                            SoapApplication.ActOnceFreeExternalEvent.CheckAndRaise();
                                        }
                                    }
                                }
                            }
                        } 
                        else
                        {
                            // Without a project sync manager or its settings, sync management
                            // cannot decide, so Revit is allowed to sync.
                            ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"OpenSyncAndModifySettings - psm is null : {psm == null}, OR SyncManagementSettings is null");
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure sends an error mail, logs the exception and switches to
                        // syncing with Revit, returning true so the sync still happens.
                        var exDetails = ex.AllDetails();
                        ClientSyncManager.Instance.SentMailForErrorOnSyncButtonClick(projectGuid, exDetails);
                        DiagnosticLogging.Instance.LogException(ex);
                        ClientSyncManager.Instance.AddLog(OperationTracker.NewEntry(), "OpenSyncAndModifySettings", $"Exception: {exDetails}");
                        ClientSyncManager.Instance.SetSyncWithRevitForErrorWhileSync(ot, true);
                        retVal = true;
                    }
                }
                else
                {
                    // Paused feature: the watch is reset and Revit is allowed to sync.
                    ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", "OpenSyncAndModifySettings : Sync feature is Paused");
                    CommandMonitor.Instance.ResetWatch();
                    retVal = true;
                }
                // The early returns in the sign-out and missing-settings branches skip this exit
                // log.
                ClientSyncManager.Instance.AddLog(ot, "GuardianCommandIntervention", $"Exiting OpenSyncAndModifySettings, result: {retVal}");
                return retVal;
            }
            #endregion
        }
    }
}
