/*
 * Decides, just before a bound Revit command runs, whether to let it proceed, cancel it, or let it
 * proceed while recording before-data and arming a watch, and logs each outcome. The handler first
 * requires an authorized license, then resolves the active document and walks one if/else chain
 * where the first matching case wins: rename, press-and-drag, non-qualifying commands, mirror,
 * copy/array, explode, hide-in-view, title block, add-to-group and delete each have their own
 * case, and the general intervention dialog comes last. A command is cancelled through e.Cancel,
 * and only when the event is cancellable. The shared CommandMonitor singleton holds capture and
 * watch state beyond this call, and a closing step logs completion and clears the watch for
 * commands that finish inside it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using Soap.Utils;
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;
using Buttons = Autodesk.Revit.UI.TaskDialogCommonButtons;
using TaskDialogResult = Autodesk.Revit.UI.TaskDialogResult;

namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        /// <summary>
        /// Command binding intervention.
        /// </summary>
        public partial class CommandBindingIntervention
        {
            /// <summary>
            /// Handler for a BeforeExecuted event; the sender is cast to UIApplication, and any
            /// other sender leaves the document null.
            /// </summary>
            private void Binding_BeforeExecuted(object sender, BeforeExecutedEventArgs e)
            {
                // A fresh tracker entry is taken first, so every log line from this call carries
                // the same entry, including the license rejection.
                var ot = OperationTracker.NewEntry();

                // An unauthorized license returns before the try block, so the command runs
                // untouched and neither the entering nor the exiting log line is written.
                if (!SoapApplication.LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(Binding_BeforeExecuted), ot);
                    return;
                }

                try
                {
                    // The message and the tracker are passed as lambdas, so building them is left
                    // to the logger.
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - Binding_BeforeExecuted", () => ot);
                    // A missing CommandId is logged as "0, -" rather than throwing.
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Command: - {e.CommandId?.Id ?? 0}, {e.CommandId?.Name ?? "-"}", () => ot);

                    // The document comes from the sender's active UI document; a sender that is
                    // not a UIApplication, or no active document, yields null.
                    var doc = (sender as UIApplication)?.ActiveUIDocument_safe()?.Document;
                    // Without a document, only company-level commands continue, and the later
                    // branches that take doc then receive null.
                    if (doc == null && !isForCompanyLevelCommand)
                    {
                        return;
                    }

                    // The rename case only switches IsMoveCommandActive on; when it is already on,
                    // control falls through to the next conditions instead of stopping here.
                    if ((PostableCommand.ToString() == "ID_RENAME" || PostableCommand.ToString() == "ID_RENAME_GROUP_TYPE")
                        && !SoapApplication.IsMoveCommandActive)
                    {
                        SoapApplication.IsMoveCommandActive = true;
                    }
                    else if (string.Equals(e?.CommandId?.Name, DRAG_ELEMENTS_ON_SELECTION_COMMAND_ID) && GetAllowPressAndDragValue(doc))
                    {                        
                        // Press-and-drag is let through with nothing captured when
                        // GetAllowPressAndDragValue allows it for this document; returning here
                        // also skips the completion step at the end, though finally still logs the
                        // exit.
                        return;
                    }
                    else if (doc != null && !isForCompanyLevelCommand && !GuardianCommandIntervention.Instance.QualifiesForIntervention(MasterPostableCommandSetting?.CommandCode, doc))
                    {                        
                        //Capturing Before Update Data Here to include the Qualification for Intervention as there are few cases where the command should be canceled as per the rules but the plugin is actually not intervening
                        //and focusing directly on the before data capture.
                        CommandMonitor.Instance.CaptureBeforeData(doc, MasterPostableCommandSetting);
                    }
                    else if ((RevitCommandName == "ID_MIRROR_PICK_AXIS" || RevitCommandName == "ID_MIRROR_DRAW_AXIS"))
                    {
                        // This and the later special branches are reached only when the document
                        // is null, the command is company-level, or QualifiesForIntervention
                        // accepted it, because the branch above takes every other non-qualifying
                        // command.
                        var prevailingSettings = Soap.Utils.SoapCommonUtils.GetApplicableUserInteractionSettings(doc, false);
                        // Mirror rules are sorted ascending by OrderNumber, so rules numbered 3,
                        // 1, 2 are passed as 1, 2, 3; there is no empty-list shortcut here, so the
                        // evaluator alone decides for a null or empty list.
                        var mpRuleList = prevailingSettings?.MirrorProtectionSettings?.Rules?.OrderBy(x => x.OrderNumber)?.ToList();
                        // The evaluator gets the command name, the document, the feature set and a
                        // factory that builds each element's evaluation context; true lets the
                        // mirror proceed, and false leads to cancellation below.
                        var isMPRuleEvaluated = PresentSpecialCommand_AdditionalOccurance_RuleEvaluation(
                        PostableCommand.ToString(),
                        doc,
                        NestedConditionFeatureSetTypes.MirrorProtection,
                        mpRuleList,
                        (element, doc) => ConditionEvaluationContext.PrepareFor_MirrorFamilyProtectionEvaluation(element, doc)
                        );

                        if (isMPRuleEvaluated)
                        {
                            // Capture and watch use the first correlated event's settings,
                            // override source and mode rather than MasterPostableCommandSetting;
                            // with no correlated data the command still runs, but nothing is
                            // captured or watched.
                            if (CommandMonitor.Instance.CorelatedEventsData?.Any() == true)
                            {
                                var evtCorelatedData = CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault();

                                CommandMonitor.Instance.CaptureBeforeData(doc, evtCorelatedData.PostableCommandSettingsForLogEvents,
                                    overrideSource: evtCorelatedData.OverrideSource, modeOnOverride: evtCorelatedData.ModeOnOverride
                                    );
                                // The watch is armed for the same settings the before-data was
                                // captured with, read again from the first correlated entry.
                                CommandMonitor.Instance.WatchFor(doc, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                            }
                        }

                        // A refusal only cancels when the event is cancellable; otherwise nothing
                        // is logged either and the command runs.
                        if (!isMPRuleEvaluated && e.Cancellable)
                        {
                            if ((RevitCommandName == "ID_MIRROR_PICK_AXIS" || RevitCommandName == "ID_MIRROR_DRAW_AXIS") && e.Cancellable)
                            {
                                e.Cancel = true;
                            }
                            // GetDocumentActiveViewInfo runs before LogCancelledCommand, the same
                            // order used in every refusal path except delete.
                            GetDocumentActiveViewInfo(doc, MasterPostableCommandSetting);
                            CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                        }
                    }
                    else if (PostableCommand == PostableCommand.Copy || PostableCommand == PostableCommand.CopyToClipboard || PostableCommand == PostableCommand.Array)
                    {
                        // Starts as refused; only a true rule evaluation or the empty-rules case
                        // below switches it to allowed.
                        var isCopyRuleEvaluated = false;

                        var prevailingSettings = Soap.Utils.SoapCommonUtils.GetApplicableUserInteractionSettings(doc, false);
                        // A null settings object, null protection settings or null rules all give
                        // a null list, which the next check treats like an empty one.
                        var rules = prevailingSettings?.CopyProtectionSettings?.Rules?.OrderBy(x => x.OrderNumber)?.ToList();
                        if (rules?.Any() == true)
                        {
                            // Copy, copy-to-clipboard and array share one rule set under the
                            // copying-or-arraying feature set.
                            isCopyRuleEvaluated = PresentSpecialCommand_AdditionalOccurance_RuleEvaluation(
                            PostableCommand.ToString(),
                            doc,
                            NestedConditionFeatureSetTypes.CopyingOrArrayingProtection,
                            rules,
                            (element, doc) => ConditionEvaluationContext.PrepareFor_CopyEvaluation(element, doc)
                            );
                            if (isCopyRuleEvaluated)
                            {
                                // Same correlated capture-then-watch sequence as the mirror
                                // branch.
                                if (CommandMonitor.Instance.CorelatedEventsData?.Any() == true)
                                {
                                    var evtCorelatedData = CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault();
                                    CommandMonitor.Instance.CaptureBeforeData(doc, evtCorelatedData.PostableCommandSettingsForLogEvents,
                                        overrideSource: evtCorelatedData.OverrideSource, modeOnOverride: evtCorelatedData.ModeOnOverride
                                        );
                                    CommandMonitor.Instance.WatchFor(doc, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                                }
                            }
                        }
                        else
                        {
                            // No copy rules configured means copy and array are allowed, with no
                            // capture or watch.
                            isCopyRuleEvaluated = true;
                        }

                        // As with mirror, a refused copy on a non-cancellable event is neither
                        // cancelled nor logged.
                        if (!isCopyRuleEvaluated && e.Cancellable)
                        {
                            if ((PostableCommand == PostableCommand.Copy ||
                            PostableCommand == PostableCommand.CopyToClipboard ||
                            PostableCommand == PostableCommand.Array) && e.Cancellable)
                            {
                                e.Cancel = true;
                            }
                            GetDocumentActiveViewInfo(doc, MasterPostableCommandSetting);
                            CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                        }
                    }
                    else if (string.Equals(e?.CommandId?.Name, FULL_EXPLODE_CONTEXTMENU_ID) || string.Equals(e?.CommandId?.Name, PARTIAL_EXPLODE_CONTEXTMENU_ID))
                    {
                        //Explode Handling..
                        if (SoapApplication.ShowGuardianInterventionView(doc, MasterPostableCommandSetting, e?.CommandId?.Name))
                        {
                            // ShowGuardianInterventionView receives the context menu command name,
                            // which differs between full and partial explode; acceptance arms a
                            // watch with MasterPostableCommandSetting directly, with no correlated
                            // data and no before-data capture.
                            CommandMonitor.Instance.WatchFor(doc, MasterPostableCommandSetting);
                        }
                        else
                        {
                            // Here the refusal is logged as cancelled even when the event cannot
                            // be cancelled; only the e.Cancel assignment depends on Cancellable.
                            GetDocumentActiveViewInfo(doc, MasterPostableCommandSetting);
                            CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                            if (e.Cancellable)
                            {
                                e.Cancel = true;
                            }
                        }
                    }
                    else if ((PostableCommand.ToString() == "ID_HIDE_ELEMENT_IN_EDIT_VIEW" || PostableCommand.ToString() == "HideElementInEditView"))
                    {
                        // Hide-in-view follows the copy pattern: refused by default, allowed when
                        // its rules evaluate true or when no rules are configured.
                        var isHideElementsInViewRuleEvaluated = false;

                        var prevailingSettings = Soap.Utils.SoapCommonUtils.GetApplicableUserInteractionSettings(doc, false);
                        var rules = prevailingSettings?.HideElementsInViewSettings?.Rules?.OrderBy(x => x.OrderNumber)?.ToList();
                        if (rules?.Any() == true)
                        {
                            isHideElementsInViewRuleEvaluated = PresentSpecialCommand_AdditionalOccurance_RuleEvaluation(
                            PostableCommand.ToString(),
                            doc,
                            NestedConditionFeatureSetTypes.HideElementInView,
                            rules,
                            (element, doc) => ConditionEvaluationContext.PrepareFor_HideElementsInViewEvaluation(element, doc)
                            );
                            if (isHideElementsInViewRuleEvaluated)
                            {
                                if (CommandMonitor.Instance.CorelatedEventsData?.Any() == true)
                                {
                                    var evtCorelatedData = CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault();
                                    CommandMonitor.Instance.CaptureBeforeData(doc, evtCorelatedData.PostableCommandSettingsForLogEvents,
                                        overrideSource: evtCorelatedData.OverrideSource, modeOnOverride: evtCorelatedData.ModeOnOverride
                                        );
                                    CommandMonitor.Instance.WatchFor(doc, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                                }
                            }
                        }
                        else
                        {
                            // No hide-in-view rules means the command runs with no capture or
                            // watch.
                            isHideElementsInViewRuleEvaluated = true;
                        }
                        if (!isHideElementsInViewRuleEvaluated && e.Cancellable)
                        {
                            if ((PostableCommand.ToString() == "ID_HIDE_ELEMENT_IN_EDIT_VIEW" ||
                            PostableCommand.ToString() == "HideElementInEditView") && e.Cancellable)
                            {
                                e.Cancel = true;
                            }
                            GetDocumentActiveViewInfo(doc, MasterPostableCommandSetting);
                            CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                        }
                    }
                    else if (PostableCommand.ToString() == "ID_NEW_TITLEBLOCK" || PostableCommand.ToString() == "NewTitleblock")
                    {
                        // The title block case only raises IsWarningDialogBeingOpened on the
                        // shared instance; it neither evaluates rules nor cancels.
                        GuardianCommandIntervention.Instance.IsWarningDialogBeingOpened = true;
                    }
                    else if (PostableCommand.ToString() == "ID_GROUP_ADD_TO_GROUP")
                    {
                        // Add-to-group uses the grouping rule set with the same logic as copy:
                        // refused by default, allowed when no rules are configured.
                        var isGroupRuleEvaluated = false;

                        var prevailingSettings = Soap.Utils.SoapCommonUtils.GetApplicableUserInteractionSettings(doc, false);
                        var rules = prevailingSettings?.GroupProtectionSettings?.Rules?.OrderBy(x => x.OrderNumber)?.ToList();
                        if (rules?.Any() == true)
                        {
                            isGroupRuleEvaluated = PresentSpecialCommand_AdditionalOccurance_RuleEvaluation(
                            PostableCommand.ToString(),
                            doc,
                            NestedConditionFeatureSetTypes.GroupingProtection,
                            rules,
                            (element, doc) => ConditionEvaluationContext.PrepareFor_GroupEvaluation(element, doc)
                            );
                            if (isGroupRuleEvaluated)
                            {
                                if (CommandMonitor.Instance.CorelatedEventsData?.Any() == true)
                                {
                                    var evtCorelatedData = CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault();
                                    CommandMonitor.Instance.CaptureBeforeData(doc, evtCorelatedData.PostableCommandSettingsForLogEvents,
                                        overrideSource: evtCorelatedData.OverrideSource, modeOnOverride: evtCorelatedData.ModeOnOverride
                                        );
                                    CommandMonitor.Instance.WatchFor(doc, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                                }
                            }
                        }
                        else
                        {
                            // With no grouping rules configured, adding to a group is allowed.
                            isGroupRuleEvaluated = true;
                        }
                        if (!isGroupRuleEvaluated && e.Cancellable)
                        {
                            if (PostableCommand.ToString() == "ID_GROUP_ADD_TO_GROUP" && e.Cancellable)
                            {
                                e.Cancel = true;
                            }
                            GetDocumentActiveViewInfo(doc, MasterPostableCommandSetting);
                            CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                        }
                    }
                    else if (e?.CommandId?.Id == 32778 || (string.Equals(e.CommandId?.Name, PRJBROWSER_DELETE_ID) || string.Equals(e.CommandId?.Name, SCHEDULE_DELETE_ROW_ID)))
                    {
                        //Check Delete Protection!!                        
                        var isDeleteRuleProtected = false;
                        // Delete is logged under the postable command name, except when it came
                        // from the project browser or a schedule row, where the raw command name
                        // is used instead.
                        var commandNameToLogAgainst = PostableCommand.ToString();
                        if (string.Equals(e.CommandId?.Name, PRJBROWSER_DELETE_ID) || string.Equals(e.CommandId?.Name, SCHEDULE_DELETE_ROW_ID))
                        {
                            commandNameToLogAgainst = e.CommandId?.Name;
                        }

                        // The document is re-read from the event args here, replacing the one
                        // resolved from the sender, and every delete check below uses it.
                        doc = e.ActiveDocument;
                        // Null entries are dropped by WhereNN before the selection is tested; a
                        // null or empty selection counts as allowed.
                        var selectedElements = GetSelectedElements(doc)?.WhereNN();
                        if (selectedElements != null && selectedElements.Any())
                        {                            

                            // Delete rules are consulted only when FilterElementsToDelete returns
                            // ids; a null or empty result allows the delete.
                            var rawIds = FilterElementsToDelete(doc, selectedElements, ot);
                            if (rawIds != null && rawIds.Any())
                            {                                
                                var prevailingSettings = Soap.Utils.SoapCommonUtils.GetApplicableUserInteractionSettings(doc, false);
                                var mpRuleList = prevailingSettings?.DeleteProtectionSettings?.Rules?.OrderBy(x => x.OrderNumber)?.ToList();
                                // Set to allowed before the rule check, so a null or empty delete
                                // rule list lets the delete through, and a non-empty list hands
                                // the decision to the evaluator.
                                isDeleteRuleProtected = true;
                                if (mpRuleList != null && mpRuleList.Any()) {
                                    // Delete evaluation also receives the selection and the
                                    // filtered ids, and it logs against commandNameToLogAgainst
                                    // rather than the postable command name.
                                    isDeleteRuleProtected = PresentSpecialCommand_AdditionalOccurance_RuleEvaluation(
                                    commandNameToLogAgainst,
                                    doc,
                                    NestedConditionFeatureSetTypes.DeleteProtection,
                                    mpRuleList,
                                    (element, doc) => ConditionEvaluationContext.PrepareFor_DeleteProtectionEvaluation(element, doc), selectedElements, rawIds
                                    );
                                    if (isDeleteRuleProtected)
                                    {
                                        if (CommandMonitor.Instance.CorelatedEventsData?.Any() == true)
                                        {
                                            var evtCorelatedData = CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault();
                                            CommandMonitor.Instance.CaptureBeforeData(doc, evtCorelatedData.PostableCommandSettingsForLogEvents,
                                                overrideSource: evtCorelatedData.OverrideSource, modeOnOverride: evtCorelatedData.ModeOnOverride
                                                );
                                            CommandMonitor.Instance.WatchFor(doc, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                isDeleteRuleProtected = true;
                            }
                        }
                        else
                        {
                            isDeleteRuleProtected = true;
                        }

                        // As elsewhere, a refused delete on a non-cancellable event is left to
                        // run.
                        if (!isDeleteRuleProtected && e.Cancellable)
                        {
                            if ( (e.CommandId?.Id == 32778 || string.Equals(e.CommandId?.Name, PRJBROWSER_DELETE_ID) || string.Equals(e.CommandId?.Name, SCHEDULE_DELETE_ROW_ID)) && e.Cancellable)
                            {                                
                                // Unlike the other refusal paths, logging comes before the cancel,
                                // and both GuardianCommandEntryPoint and the monitor watch are
                                // reset afterwards.
                                CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                                e.Cancel = true;
                                // Somehow Cancelling doesn't reset the MostRecent Delete Event as well as the Command Monitor..
                                GuardianCommandEntryPoint.Instance.Reset();
                                CommandMonitor.Instance.ResetWatch();
                            }
                            
                            // GetDocumentActiveViewInfo runs after the cancellation here, whereas
                            // the other branches call it before logging.
                            GetDocumentActiveViewInfo(doc, MasterPostableCommandSetting);
                        }
                    }

                    else if (MasterPostableCommandSetting != null)
                    {
                        // The document cookie feeds GetEffectiveModeType, so the same setting can
                        // resolve to a different mode for each document.
                        var docCookie = Soap.Mapping.MappingHelper.GetSoapDocumentCookie(doc);                                                 

                        var effectiveInterventionMode = GetInterventionMode(MasterPostableCommandSetting.GetEffectiveModeType(docCookie));
                        // Monitor mode never blocks: LogToUserEventAndSendEmail records the event
                        // and a watch is armed, while the command runs.
                        if (effectiveInterventionMode == InterventionModeType.Monitor)
                        {
                            LogToUserEventAndSendEmail(doc);                            
                            CommandMonitor.Instance.WatchFor(doc, MasterPostableCommandSetting);                            
                        }
                        else
                        {
                            try
                            {
                                // When ShouldSnoozeCommand returns true, the dialog is skipped and
                                // the command is logged as Monitor with the returned override
                                // text, so it runs without a prompt.
                                if (!ShouldSnoozeCommand(doc, out string overrideMessageAndReasoning))
                                {
                                    // View and view model are wired both ways, with the model as
                                    // DataContext and the window held by the model, and the
                                    // company-level flag is set before ShowDialog blocks.
                                    var guardianInterventionView = new GuardianInterventionView();
                                    GuardianInterventionViewModel guardianCommandDialogVM = GuardianInterventionViewModel.CreateForMasterPostableCommand(doc,
                                         MasterPostableCommandSetting, null, MasterPostableCommandSetting.CommandCode);
                                    guardianInterventionView.DataContext = guardianCommandDialogVM;                                    
                                    guardianCommandDialogVM.AssociatedWindow = guardianInterventionView;
                                    guardianCommandDialogVM.IsForCompanyLevelCommand = isForCompanyLevelCommand;

                                    // Only a true dialog result arms the watch; false and null
                                    // both count as refusal.
                                    if (guardianInterventionView.ShowDialog() == true)
                                    {
                                        CommandMonitor.Instance.WatchFor(doc, MasterPostableCommandSetting);
                                    }
                                    else
                                    {
                                        GetDocumentActiveViewInfo(doc, MasterPostableCommandSetting);
                                        CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                                        if (e.Cancellable)
                                        {
                                            e.Cancel = true;
                                        }
                                    }

                                    // After the dialog closes, an admin message from the view
                                    // model fills MessageRtf only when the setting had none, so an
                                    // existing message is not overwritten.
                                    if (string.IsNullOrWhiteSpace(MasterPostableCommandSetting.MessageRtf) && !string.IsNullOrWhiteSpace(guardianCommandDialogVM.AdminMessageRtf))
                                    {
                                        MasterPostableCommandSetting.MessageRtf = guardianCommandDialogVM.AdminMessageRtf;
                                    }
                                }
                                else
                                {
                                    LogUserEventAsMonitorAndSendEmail(doc, overrideMessageAndReasoning, InterventionModeType.Monitor);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure in the dialog path is logged with document properties
                                // and shown to the user; e.Cancel keeps whatever value it had when
                                // the exception was thrown.
                                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create().CollectDocumentProperties(doc));

                                StringUtils.ShowGuardianExceptionDialog(ex, doc);
                            }
                        }
                    }
                    // Every branch that did not return reaches this step: a command with a
                    // CompletionValidator, the press-and-drag code or the multi-column level
                    // command is logged as completed and its watch is cleared within this call.
                    if ((MasterPostableCommandSetting?.CompletionValidator != null)
                    || (MasterPostableCommandSetting?.CommandCode == DRAG_ELEMENTS_ON_SELECTION_COMMAND_ID) || (MasterPostableCommandSetting?.PostableCommandEnumValue == (int)Autodesk.Revit.UI.PostableCommand.LevelMultiColumn))
                    {
                        CommandMonitor.Instance.LogCompletedCommand();
                        CommandMonitor.Instance.ResetWatch();
                    }
                    else if (GuardianCommandIntervention.DoesCommandRequireSpecialHandling(MasterPostableCommandSetting.CommandCode))
                    {
                        // Commands that DoesCommandRequireSpecialHandling flags get the same
                        // immediate completion log and watch reset.
                        CommandMonitor.Instance.LogCompletedCommand();
                        CommandMonitor.Instance.ResetWatch();
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception is only written to the diagnostic log and does not
                    // cancel the command; e.Cancel keeps whatever value it had.
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
                }
                finally
                {
                    // The exit log runs on every path inside the try, including the early returns
                    // for a missing document and for press-and-drag.
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - Binding_BeforeExecuted", () => ot);
                }
            }
        }
    }
}
