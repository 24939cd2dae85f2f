/*
 * Handles the Executed event of an intercepted Revit command binding and decides whether the
 * command may go ahead. Binding_Executed checks that the active document is a registered, active
 * one or an in-place family, captures before-data, and routes sync, pin, unpin and other postable
 * commands to handlers that each return an allow flag. When the command is allowed, the binding,
 * or the shared project-browser delete binding, is added to the singleton's removal and revision
 * lists, and the release external event is raised so those lists are processed later.
 * Binding_Executed_companyLevel does the same for document-less company-level commands, either by
 * logging in Monitor mode or by showing the intervention dialog. Helpers drop analytical elements
 * and merge dependent ids before deletion, record active-view info on cancellation, and read the
 * current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.Utils;
using View = Autodesk.Revit.DB.View;
using Soap.SessionCaching;
using Guid = System.Guid;

namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        public partial class CommandBindingIntervention
        {
            #region Methods
            /// <summary>
            /// Entry point for a document-level command. isPostable starts false and is set only by
            /// the branches below, so any path that sets nothing leaves the binding out of the
            /// queues.
            /// </summary>
            private void Binding_Executed(object? sender, ExecutedEventArgs e)
            {
                // One tracker instance is passed to every log call in this method, so the
                // entering, command, error and exiting lines can be matched up.
                var ot = new OperationTracker();
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - Binding_Executed;", () => ot);
                // A null CommandId is logged as id 0 and name "-".
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Command: - {e.CommandId?.Id ?? 0}, {e.CommandId?.Name ?? "-"}", () => ot);

                var isPostable = false;
                var document = e.ActiveDocument;
                var activeView = (sender as UIApplication)?.ActiveUIDocument?.ActiveView;




                try
                {
                    // Because && binds tighter than ||, this reads as registered-and-active OR
                    // (family document AND in-place owner family). A non-family or non-in-place
                    // document that isn't registered falls to the else branch and is allowed.
                    if (RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(e.ActiveDocument) || (e.ActiveDocument?.IsFamilyDocument ?? false) && (e.ActiveDocument?.OwnerFamily?.IsInPlace ?? false))
                    {
                        // Before-data is captured for every command except Unload Family and the
                        // schedule delete-row command.
                        if (e.CommandId?.Id != (int)PostableCommand.UnloadFamily)
                        {
                            if (!string.Equals(e.CommandId?.Name, SCHEDULE_DELETE_ROW_ID))
                            {
                                CommandMonitor.Instance.CaptureBeforeData(e.ActiveDocument, MasterPostableCommandSetting);
                            }
                        }

                        // Intervention runs only when a master setting exists or intervention
                        // settings are enabled; otherwise the command is allowed unchecked.
                        if (MasterPostableCommandSetting != null || InterventionSettings?.IsEnabled == true)
                        {
                            if (string.Equals(e.CommandId?.Name, SYNC_COMMNAD_ID) ||
                                string.Equals(e.CommandId?.Name, SYNC_COMMNAD_ID_SHORTCUT))
                            {
                                // document is reassigned from the UI application's active
                                // document. If that is null, isPostable stays false for this sync
                                // command.
                                if ((document = (sender as UIApplication)?.ActiveUIDocument?.Document) != null)
                                {
                                    // The direct cast is reached only after the `as` cast above
                                    // returned non-null, so sender is a UIApplication here.
                                    isPostable = Binding_Execute_Sync(document, (UIApplication)sender,
                                        e.CommandId?.Name);
                                }
                            }
                            else if (PostableCommand == PostableCommand.Pin)
                            {
                                if ((document = (sender as UIApplication)?.ActiveUIDocument?.Document) != null)
                                {
                                    isPostable = Binding_Execute_Pin(document);
                                }
                            }
                            else if (PostableCommand == PostableCommand.Unpin)
                            {
                                if ((document = (sender as UIApplication)?.ActiveUIDocument?.Document) != null)
                                {
                                    isPostable = Binding_Execute_Unpin(document);
                                }
                            }
                            else if (MasterPostableCommandSetting != null)
                            {
                                // Reached only when the master setting is present. If only
                                // InterventionSettings is enabled and the command is not sync, pin
                                // or unpin, isPostable remains false.
                                isPostable = Binding_Execute_OtherPostableCommands(sender);
                            }
                        }
                        else
                        {
                            isPostable = true;
                        }
                    }
                    else
                    {
                        isPostable = true; // non soap active document
                    }

                    if (isPostable)
                    {
                        // For the project-browser delete command, the dedicated delete binding is
                        // queued instead of this binding.
                        if (string.Equals(RevitCommandName, PRJBROWSER_DELETE_ID))
                        {
                            // When no delete binding exists, nothing is queued and no event is
                            // raised, even though the command was allowed.
                            if (GuardianCommandIntervention.Instance.CommandBinding_Delete != null)
                            {
                                GuardianCommandIntervention.Instance.BindingToBeRemoved.Add(
                                    GuardianCommandIntervention.Instance.CommandBinding_Delete);

                                GuardianCommandIntervention.Instance.BindingToBeRevised.Add(
                                    GuardianCommandIntervention.Instance.CommandBinding_Delete);

                                // IsPending is checked first, so a single raise covers every
                                // binding queued before the event runs.
                                if (!SoapApplication.ReleaseCommandExternalEvent.IsPending)
                                    SoapApplication.ReleaseCommandExternalEvent.Raise();
                            }
                        }
                        else
                        {
                            // The same binding goes into both the removal and the revision lists.
                            GuardianCommandIntervention.Instance.BindingToBeRemoved.Add(this);
                            GuardianCommandIntervention.Instance.BindingToBeRevised.Add(this);

                            // To avoid "start a new transaction in the context of a modal dialog"
                            if (MasterPostableCommandSetting != null && MasterPostableCommandSetting.CompletionValidator == null)
                            {
                                // Only settings without a CompletionValidator join this list. A
                                // setting that has a validator is queued for removal and revision
                                // only.
                                GuardianCommandIntervention.Instance.BindingWithoutTranToBeRevised.Add(this);
                            }

                            if (!SoapApplication.ReleaseCommandExternalEvent.IsPending)
                                SoapApplication.ReleaseCommandExternalEvent.Raise();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception stops the remaining steps, is logged with the document's
                    // properties, and is shown in a dialog. It is not rethrown, so it never leaves
                    // the event handler.
                    DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create().CollectDocumentProperties(document));

                    StringUtils.ShowGuardianExceptionDialog(ex, document);
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Handled Error: {ex.AllDetails()}", () => ot);
                }
                finally
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - Binding_Executed", () => ot);
                }
            }


            /// <summary>
            /// Wraps the single element id in a list and delegates. The rule-based dependent ids
            /// returned through the out parameter are discarded, and only the returned list is
            /// used.
            /// </summary>
            private static List<ElementId> GetDependentElements(Document document, View activeView,
                Element element)
            {
                var elementsIds =
                    new List<ElementId> { element.Id };
                return GetDependentElementsToDelete(document, activeView, elementsIds, out var dependentElementIdsWithRules);
            }

            /// <summary>
            /// Resolves the ids to elements, then hands off to DeleteSelectedElements. When
            /// dependent ids are supplied, it also builds the dependent list shown in the deletion
            /// dialog.
            /// </summary>
            private static void DeleteElements(Document document,
                IEnumerable<ElementId> filteredElementIds, List<ElementId>? dependentElements_withRules = null, 
                List<ElementId>? dependentElementIdsToDelete = null, List<ElementId>? filteredElementIdsToShowAsPerDeleteProtectionRules = null,
                bool makeCalloutIndependent = false)
            {
                var elementsToBeDeleted = new List<Element>();
                // One GetElement lookup is made per id, in the order of filteredElementIds.
                foreach (var elementId in filteredElementIds)
                {
                    elementsToBeDeleted.Add(document.GetElement(elementId));
                }

                // Analytical panels, members and elements are removed from the element list, but
                // their ids stay in filteredElementIds.
                var elements = elementsToBeDeleted.Where(x =>
                {
                    if (x is Autodesk.Revit.DB.Structure.AnalyticalPanel)
                    {
                        return false;
                    }

                    if (x is Autodesk.Revit.DB.Structure.AnalyticalMember)
                    {
                        return false;
                    }

                    if (x is Autodesk.Revit.DB.Structure.AnalyticalElement)
                    {
                        return false;
                    }

                    return true;
                })?.ToList();

                // The dependent-list branch is taken only when dependentElementIdsToDelete is
                // non-null and non-empty.
                if (dependentElementIdsToDelete?.Any() == true)
                {
                    SoapCommonUtils.DoEvents(50);
                    // Starts from the rule-based dependents, unioned with the protection-rule ids
                    // when those are given. For example, protection [1,2] with rules [2,3] gives
                    // [1,2,3].
                    var currentDependentElements = (filteredElementIdsToShowAsPerDeleteProtectionRules != null
                        ? filteredElementIdsToShowAsPerDeleteProtectionRules.Union(dependentElements_withRules)
                        : dependentElements_withRules).ToList();


                    if (elements?.Any() == true)
                    {
                        // Room-dependent tag ids are computed from the non-analytical elements
                        // only.
                        var elementRoomDependentTagsElementIds = GetRoomsDependentTagElementIds(document, elements);

                        // Ids of elements already selected for deletion are removed from the
                        // dependents, then the room tags are appended. For example, [1,2,3] minus
                        // selected [2] plus tags [7] gives [1,3,7].
                        currentDependentElements = currentDependentElements.Except(elements
                                .Select(x => x.Id))?.ToList();
                        currentDependentElements.AddRange(elementRoomDependentTagsElementIds);
                    }

                    // AddRange can reintroduce ids that are already present, so duplicates are
                    // removed here.
                    currentDependentElements = currentDependentElements?.Distinct()?.ToList();

                    // Uses the same non-analytical element list as the tag lookup above.
                    var elementsToRemoveFromCollection = GetRoomAndItsDependentTagElementIds(document, elements);

                    //This is for cases when user select annotation tag such as room tag for room, it should only be removed if the room can be deleted by the user. 
                    if (elementsToRemoveFromCollection != null && elementsToRemoveFromCollection.Any())
                    {
                        filteredElementIds = filteredElementIds.Except(elementsToRemoveFromCollection).ToList();
                    }

                    // The callout flag is passed through unchanged only on this path.
                    GuardianCommandIntervention.Instance.DeleteSelectedElements(document, filteredElementIds, elements, makeCalloutIndependent,
                        currentDependentElements); //dependentElementsIds used to show message in deletion dialog
                }
                else
                {
                    // Without dependents, makeCalloutIndependent is always sent as false, whatever
                    // the caller passed.
                    GuardianCommandIntervention.Instance.DeleteSelectedElements(document, filteredElementIds, elements, false);
                }
            }



            /// <summary>
            /// Company-level variant with no document: before-data, the effective mode and snooze
            /// checks all receive null. Its binding goes into the company-level removal list and
            /// the company-level event.
            /// </summary>
            private void Binding_Executed_companyLevel(object? sender, ExecutedEventArgs e)
            {
                var ot = OperationTracker.NewEntry();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - Binding_Executed_companyLevel", () => ot);

                // Reads MasterPostableCommandSetting without a null check, unlike
                // Binding_Executed, which guards every use.
                DiagnosticLogging.Instance.LogIfEnabled(
                    () =>
                        $"Command: - {MasterPostableCommandSetting.CommandName}, {MasterPostableCommandSetting.CommandCode}",
                    () => ot);

                var isPostable = false;
                
                try
                {
                    CommandMonitor.Instance.CaptureBeforeData(null, MasterPostableCommandSetting);

                    // A null cookie is passed because no document is tied to a company-level
                    // command.
                    var mode = GuardianCommandIntervention.GetInterventionMode(MasterPostableCommandSetting.GetEffectiveModeType(null));
                    if (mode == InterventionModeType.Monitor)
                    {
                        // Options, NewFamilyFile, NewConceptualMass, NewTitleBlock and
                        // NewAnnotationSymbol are handled separately from the other monitor
                        // commands.
                        if (string.Equals(MasterPostableCommandSetting.CommandCode, "Options") ||
                            string.Equals(MasterPostableCommandSetting.CommandCode, "NewFamilyFile") ||
                            string.Equals(MasterPostableCommandSetting.CommandCode, "NewConceptualMass") ||
                            string.Equals(MasterPostableCommandSetting.CommandCode, "NewTitleBlock") ||
                            string.Equals(MasterPostableCommandSetting.CommandCode, "NewAnnotationSymbol"))
                        {
                            // For these five codes, the binding is queued before the intermediate
                            // user-event info is written.
                            GuardianCommandIntervention.Instance.BindingToBeRemoved_companyLevel.Add(this);
                            SoapApplication.ReleaseCompanyLevelCommandExternalEvent.CheckAndRaise();

                            var modeText = mode.ToString();
                            var userComments = string.Empty;
                            var comments = string.Empty;
                            var settingsType = string.Empty;
                            var additionalInfo = string.Empty;

                            var sendEmail = MasterPostableCommandSetting.SendEmail.GetValueOrDefault();

                            // Every text field is empty except the mode name, and sendEmail falls
                            // back to false when the setting has no value.
                            CommandMonitor.Instance.UpdateIntermediateUserEventInfo(userComments, modeText, sendEmail,
                                comments, settingsType, additionalInfo, null);

                            if (string.Equals(MasterPostableCommandSetting.CommandCode,
                                "Options"))
                            {
                                // Only Options is watched and has its after-data captured and
                                // logged right away, using the event's active document.
                                CommandMonitor.Instance.WatchFor(null, MasterPostableCommandSetting);
                                CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(
                                    e.ActiveDocument);
                            }
                        }
                        else
                        {
                            // Other monitored commands are logged and emailed first, then queued
                            // and watched.
                            LogToUserEventAndSendEmail(null, null, mode);

                            GuardianCommandIntervention.Instance.BindingToBeRemoved_companyLevel.Add(this);
                            SoapApplication.ReleaseCompanyLevelCommandExternalEvent.CheckAndRaise();
                            CommandMonitor.Instance.WatchFor(null, MasterPostableCommandSetting);
                        }
                    }
                    else
                    {
                        try
                        {
                            #region Snooze Pending Decision
                            // A snoozed command skips the dialog and goes to the else branch
                            // below.
                            if (!ShouldSnoozeCommand(null, out var snoozeReason))
                            {

                                #endregion

                                var view = new GuardianInterventionView();
                                var viewModel = GuardianInterventionViewModel.CreateForMasterPostableCommand(null,
                                    MasterPostableCommandSetting, PostableCommand);
                                // isForCompanyLevelCommand is copied into the view model before
                                // the dialog opens.
                                viewModel.IsForCompanyLevelCommand = isForCompanyLevelCommand;
                                view.DataContext = viewModel;
                                viewModel.AssociatedWindow = view;



                                // ShowDialog returns a nullable bool, and a null result counts as
                                // refused.
                                isPostable = view.ShowDialog().GetValueOrDefault(false);


                                #region Logging
                                {
                                    // For the five special codes, a refusal queues nothing and
                                    // logs no cancellation. An acceptance queues the binding, and
                                    // Options is also watched and logged at once.
                                    if (string.Equals(MasterPostableCommandSetting.CommandCode,
                                            "Options") ||
                                        string.Equals(MasterPostableCommandSetting.CommandCode,
                                            "NewFamilyFile") ||
                                        string.Equals(MasterPostableCommandSetting.CommandCode,
                                            "NewConceptualMass") ||
                                        string.Equals(MasterPostableCommandSetting.CommandCode,
                                            "NewTitleBlock") ||
                                        string.Equals(MasterPostableCommandSetting.CommandCode,
                                            "NewAnnotationSymbol"))
                                    {
                                        var modeText = mode.ToString();
                                        var userComments = viewModel.UserComment;
                                        var comments = string.Empty;
                                        var settingsType = string.Empty;

                                        var sendEmail = MasterPostableCommandSetting.SendEmail.GetValueOrDefault();

                                        if (isPostable)
                                        {
                                            GuardianCommandIntervention.Instance.BindingToBeRemoved_companyLevel.Add(this);
                                            SoapApplication.ReleaseCompanyLevelCommandExternalEvent.CheckAndRaise();

                                            if (string.Equals(MasterPostableCommandSetting.CommandCode,
                                                "Options"))
                                            {
                                                CommandMonitor.Instance.WatchFor(null, MasterPostableCommandSetting);
                                                CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(
                                                    e.ActiveDocument);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // For other codes, acceptance queues and watches the
                                        // command, and refusal logs it as cancelled.
                                        if (isPostable)
                                        {
                                            GuardianCommandIntervention.Instance.BindingToBeRemoved_companyLevel.Add(this);
                                            SoapApplication.ReleaseCompanyLevelCommandExternalEvent.CheckAndRaise();
                                            CommandMonitor.Instance.WatchFor(null, MasterPostableCommandSetting);
                                        }
                                        else
                                        {
                                            CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                                        }
                                    }
                                }

                                // The admin message from the view model is copied back only when
                                // the setting has none, so an existing MessageRtf is never
                                // overwritten.
                                if (string.IsNullOrWhiteSpace(MasterPostableCommandSetting.MessageRtf) && !string.IsNullOrWhiteSpace(viewModel.AdminMessageRtf))
                                {
                                    MasterPostableCommandSetting.MessageRtf = viewModel.AdminMessageRtf;
                                }

                                #endregion
                            }
                            else
                            {
                                // When snoozed, the binding is queued and the event raised
                                // whatever value the monitor logging returns.
                                isPostable = LogUserEventAsMonitorAndSendEmail(null, snoozeReason, mode);
                                GuardianCommandIntervention.Instance.BindingToBeRemoved_companyLevel.Add(this);
                                SoapApplication.ReleaseCompanyLevelCommandExternalEvent.CheckAndRaise();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Dialog and logging failures are logged and shown here and do not
                            // reach the outer catch.
                            DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create().CollectDocumentProperties(null));
                            StringUtils.ShowGuardianExceptionDialog(ex, null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The outer catch only writes a diagnostic line, with no dialog.
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
                }
                finally
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - Binding_Executed_companyLevel", () => ot);
                }
            }

            /// <summary>
            /// Decides for a postable command with a master setting and returns the allow flag to
            /// Binding_Executed. Its mode comes from the active document's cookie, so per-document
            /// overrides apply.
            /// </summary>
            private bool Binding_Execute_OtherPostableCommands(object? sender)
            {
                var ot = OperationTracker.NewEntry();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - Binding_Execute_OtherPostableCommands", () => ot);

                DiagnosticLogging.Instance.LogIfEnabled(
                    () =>
                        $"Command: - {MasterPostableCommandSetting.CommandName}, {MasterPostableCommandSetting.CommandCode}",
                    () => ot);

                var isPostable = false;
                try
                {
                    // The _safe extension is used to read the active UI document before mapping it
                    // to a cookie.
                    var document = (sender as UIApplication)?.ActiveUIDocument_safe()?.Document;
                    var cookie = MappingHelper.GetSoapDocumentCookie(document);
                    var mode = GuardianCommandIntervention.GetInterventionMode(MasterPostableCommandSetting.GetEffectiveModeType(cookie));
                    if (mode == InterventionModeType.Monitor)
                    {
                        // In Monitor mode, the result of the logging call is returned as the allow
                        // flag, and no dialog is shown.
                        isPostable = LogUserEventAsMonitorAndSendEmail(document, null, mode);
                    }
                    else
                    {
                        #region Snooze Pending Decision
                        if (!ShouldSnoozeCommand(document, out var snoozeReason))
                        {

                            #endregion

                            var view = new GuardianInterventionView();
                            var viewModel =
                                GuardianInterventionViewModel.CreateForMasterPostableCommand(document,
                                    MasterPostableCommandSetting, PostableCommand);
                            view.DataContext = viewModel;
                            viewModel.AssociatedWindow = view;
                            viewModel.IsForCompanyLevelCommand = isForCompanyLevelCommand;
                            // The dialog result is read once and used both for the branch and as
                            // the return value.
                            var dialogResult = view.ShowDialog();
                            if (dialogResult
                                .GetValueOrDefault(false))
                            {
                                CommandMonitor.Instance.WatchFor(document, MasterPostableCommandSetting);
                            }
                            else
                            {
                                // Runs before LogCancelledCommand, so UserEventData already holds
                                // the view info when the cancellation is logged.
                                GetDocumentActiveViewInfo(document, MasterPostableCommandSetting);
                                CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                            }
                            isPostable = dialogResult.GetValueOrDefault(false);


                            // As in the company-level path, an existing MessageRtf is kept and
                            // only an empty one is filled.
                            if (string.IsNullOrWhiteSpace(MasterPostableCommandSetting.MessageRtf) && !string.IsNullOrWhiteSpace(viewModel.AdminMessageRtf))
                            {
                                MasterPostableCommandSetting.MessageRtf = viewModel.AdminMessageRtf;
                            }
                        }
                        else
                        {
                            // A snoozed command is logged as monitored and returns that call's
                            // result.
                            isPostable = LogUserEventAsMonitorAndSendEmail(document, snoozeReason, mode);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
                    // Rethrown so the caller's catch in Binding_Executed logs it and shows the
                    // dialog.
                    throw;
                }
                finally
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - Binding_Execute_OtherPostableCommands", () => ot);
                }

                return isPostable;
            }


            /// <summary>
            /// Sets ActiveViewInfo on the current user event only when the cached setting asks for
            /// it, and skips when there is no active view or no UserEventData.
            /// </summary>
            private void GetDocumentActiveViewInfo(Document document, PostableCommandSettings postableCommandSettings)
            {
                if (SessionLightCacheSync.Instance.BasicCache.GetCaptureActiveViewInfo(postableCommandSettings))
                {
                    var view = document.ActiveView;
                    if (view != null && CommandMonitor.Instance.UserEventData != null)
                    {
                        CommandMonitor.Instance.UserEventData.ActiveViewInfo = ViewInfo.Create(view);
                    }
                }
            }
            #endregion

            #region Methods - Helpers

            /// <summary>
            /// Returns a deferred LINQ query over the current selection ids. Elements are looked up
            /// when the result is enumerated, and ids with no element are dropped.
            /// </summary>
            private static IEnumerable<Element>? GetSelectedElements(Document document)
            {
                var uiDoc = new UIDocument(document);
                return uiDoc != null
                    ? from id in uiDoc.Selection.GetElementIds()
                      select document.GetElement(id)
                    into x
                      where x != null
                      select x
                    : null;
            }
            #endregion
        }

    }
}
