/*
 * Reacts to Revit's DocumentChanged event for the add-in. Each notification first goes to command
 * monitoring and duplicate-check handling. Unless delete-listening mode or a missing license ends
 * it early, the event then goes to change tracking, project-cookie resolution, element change
 * handling and central-sync notice. For registered projects, it checks non-admin edits (or admin
 * edits when the admin user experience is enabled) to family types, view templates and view
 * filters against protection settings and ordered rules. When an edit must be reverted, it fills a
 * static handler's options and raises an external event, because the document cannot be modified
 * inside this event. Pin prompts are queued the same way, and leftover changes flow to analytics
 * or content-UI gathering, then to command-binding revision and workset bookkeeping. Static flags
 * such as the *ProtectionApplied fields and isPrev* fields carry state from one event to the next,
 * so the order of the checks matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Soap.Prism.Events;
using Soap.Analytics;
using MelreNix;
using Soap.Events.Project;
using Soap.Extensions;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using Soap.Properties;
using Soap.Revit.Applications.SoapApplicationTools;
using Soap.Revit.ExternalEvents;
using Soap.Revit.Storage;
using Soap.SessionCaching;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using Soap.Windows.Win32;
using ChangeType = MelreNix.Analytics.POCO.ChangeType;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// Handles every DocumentChanged raised by Revit. All work that changes the document is
        /// deferred through external events, and most branches end with an early return, so later
        /// sections run only for changes that no earlier section claimed.
        /// </summary>
        public static void DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            // One tracker entry per event; it is passed to every log call, and ot.Forward() hands
            // it to helpers, so all log lines for this event can be correlated.
            OperationTracker ot = OperationTracker.NewEntry();
            try {
                // Runs before the delete-listening and license checks, so the command monitor sees
                // every change event even when the rest of the handler is skipped.
                CommandMonitor.Instance.NoticeDocumentChangedEvent(e);
                
                // Also placed ahead of every early return, so the duplicate-check state is updated
                // for all changes.
                TurnOnDuplicateCheckOnOtherChanges(e);

                // In delete-listening mode the event only records ids: modified ids tagged
                // ChangeType.Modified and deleted ids tagged ChangeType.Deleted, after the list is
                // set or reset. It then returns before the license check and all processing below.
                if (ElementRelationUtils.LISTEN_TO_DELETE_TRAN) {
                    ElementRelationUtils.SetOrResetList();
                    ElementRelationUtils.AddModified(e.GetModifiedElementIds().Select(x => new Tuple<ElementId, ChangeType>(x, ChangeType.Modified)).ToList());
                    ElementRelationUtils.AddDeleted(e.GetDeletedElementIds().Select(x => new Tuple<ElementId, ChangeType>(x, ChangeType.Deleted)).ToList());
                    return;
                }
                
                // Unlicensed sessions log the refusal and stop. The outer finally also checks the
                // license, so no exit line is logged for them either.
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized("DocumentChanged()", ot);
                    return;
                }
                
                // The change monitor is notified before any project or registration check, so it
                // receives changes from unregistered projects too.
                DocumentChangeMonitor.Instance.OnDocumentChanged(sender, e);
                var document = e.GetDocument();
                
                #region Logging / Debugging Code
                // LogIfEnabled takes lambdas, so the message strings, including the title lookup
                // below, are built only when diagnostic logging is on.
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - DocumentChanged, {e.Operation}", () => ot);
                DiagnosticLogging.Instance.LogIfEnabled(() => document.Title ?? "", () => ot);
                #endregion

                // Emits the change elements before the project cookie is resolved, so it does not
                // depend on registration.
                EmitDocumentChangeElements(e, ot.Forward());

                // The workspace may be null; the null-conditional then passes a null workspace
                // guid to the cookie lookup.
                Models.WorkspaceInfo currentWorkingWorkspaceInEffect = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                // Resolves the project cookie, with handling for transfer-project-standards
                // transactions. The cookie may come back null or empty, which the sync notice and
                // the final analytics print both test for.
                var projectCookie = FixOrGetProjectCookeiAfterTransferProjectStandards(e.GetTransactionNames(), e.GetModifiedElementIds(), e.GetDocument(), currentWorkingWorkspaceInEffect?.WorkspaceGuid);
                
                // Exceptions in this inner block are only logged when logging is enabled. Its
                // finally clears the family-loaded flag and prints the analytics stack even on the
                // many early returns below.
                try {
                   #region Handling of the 3 types of changes - Additions / Modifications / Deletions
                   // Element additions, modifications and deletions are handled here, before the
                   // registration check, so they are processed for every project cookie.
                   HandleElementChanges(document, projectCookie, e);
                   // Central sync is told of the change only for workshared documents with a
                   // cookie, and not when the transaction names mark a reload-latest, so pulled-in
                   // changes are not reported as local edits.
                   if (!string.IsNullOrEmpty(projectCookie) && document.IsWorkshared && !IsReloadLatestTransaction(e.GetTransactionNames()))
                   {
                       ClientSyncManager.Instance.NoticeDocumentChange(projectCookie, true);
                   }
                   #endregion

                   // While entering an edit mode, existing command bindings are unregistered, but
                   // only when the master postable commands binding exists.
                   if (GuardianCommandIntervention.EnteringIntoAnEditMode)
                   {
                       if (GuardianCommandIntervention.Instance?.CommandBinding_MasterPostableCommands != null)
                       {
                           GuardianCommandIntervention.Instance.UnRegisterExistingCommands();
                       }
                   }

                   // A registration transaction rebuilds the command bindings, publishes the
                   // registration change and corrects the ribbon button. Nothing further runs for
                   // it, not even analytics.
                   if (IsRegisterGuardianTransaction(e.GetTransactionNames()))
                   {
                       GuardianCommandIntervention.Instance.ReviseCommandBinding(document);
                       EventAggregator.GetEvent<ProjectRegistrationChangeEvent>().Publish(new ProjectRegistrationChangeEventArgs { Document = document });
                       EnsureCorrectRegistrationSettingPushButton(document);
                       return;
                   }

                   // Everything below applies only to projects whose registration is active in the
                   // session cache.
                   if (!SessionLightCache.Instance.IsProjectRegistrationActive(projectCookie))
                   {
                       DiagnosticLogging.Instance.LogIfEnabled(() => "Project is not registered / active", () => ot);
                       return;
                   }
                   DiagnosticLogging.Instance.LogIfEnabled(() => "Project registered / active", () => ot);
                   DiagnosticLogging.Instance.LogIfEnabled(() => $"GuardianPausedFeatureFlags.IsMessagesAndPromptsActive: {GuardianPausedFeatureFlags.IsMessagesAndPromptsActive}", () => ot);

                   if (GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                   {
                       // Every transaction name must be the toggle-pin name. All returns true on
                       // an empty list, so an event with no transaction names also enters here.
                       if (e.GetTransactionNames().All(x => string.Equals(x, Resources.Transaction_TogglePin)))
                       {
                           // Only commits and single-transaction rollbacks queue the toggle
                           // handler; undo and redo fall through to the checks below.
                           if (e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack)
                           {
                               // Select is deferred, so the elements are looked up when the
                               // handler enumerates AllModifiedElements, not at this point.
                               var toggledElements = e.GetModifiedElementIds().Select(x => document.GetElement(x));
                               TogglePinExternalEventInfo.Instance.AllModifiedElements = toggledElements;
                               TogglePinExternalEventInfo.Instance.Document = e.GetDocument();
                               // Raise only when no request is already queued. The shared info
                               // fields above are overwritten either way.
                               if (!ToggleExternalEvent.IsPending)
                               {
                                   ToggleExternalEvent.Raise();
                               }
                               return;
                           }
                       }
                   }

                   // Settings may be null. Every feature test below compares with == true, so a
                   // null setting counts as off.
                   UserInteractionSettings applicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(projectCookie, true);

                   #region View Template / Filter Change Protection Processing
                   // A rollback clears all six protection flags, so the next commit starts
                   // evaluation afresh instead of treating protection as already shown.
                   if (e.Operation == UndoOperation.TransactionRolledBack)
                   {
                       TypeProtectionApplied = false;
                       TypeRuleBasedProtectionApplied = false;
                       ViewTemplateProtectionApplied = false;
                       ViewTemplateRuleBasedProtectionApplied = false;
                       ViewFilterProtectionApplied = false;
                       ViewFilterRuleBasedProtectionApplied = false;
                   }

                   // After a protected type edit, or a previous rename-type transaction, a redo
                   // switches the pending type handler out of undo mode and closes its dialogs, so
                   // the redone change is not reverted again.
                   if (TypeProtectionApplied || TypeRuleBasedProtectionApplied || IsPrevRenameTypeTran)
                   {
                       if (e.Operation == UndoOperation.TransactionRedone)
                       {
                           ModifyTypeExternalEventHandler.Options.UndoOperation = false;
                           CloseModifyTypeAssociatedDialogs(false);
                       }
                   }

                   DiagnosticLogging.Instance.LogIfEnabled(() => $"ViewTemplateProtectionApplied: {ViewTemplateProtectionApplied}", () => ot);
                   // Protection applies to non-admins always, and to admins only when
                   // EnableUserExperienceForAdmins is set. The view template and view filter
                   // sections repeat this test.
                   if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectCookie)
                       || RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectCookie) && GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins)
                   {
                       if (applicableUserInteractionSettings?.EnableFamilyTypeProtection == true)
                       {
                           // Only commits, single-transaction rollbacks and transaction-group
                           // rollbacks are examined; undo and redo are not.
                           if (e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack || e.Operation == UndoOperation.TransactionGroupRolledBack)
                           {
                               // Since && binds tighter than ||, this is true when the first name
                               // is the modify-type-attribute name and either exactly one
                               // transaction was committed or the operation is a rollback. The
                               // loop below also forces it true for any modified type it
                               // processes.
                               bool isModifyTypeAttributesTran = (e.GetTransactionNames()?.Count == 1 && e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack)
                                                                 && string.Equals(e.GetTransactionNames().FirstOrDefault(), Resources.Transaction_ModifyTypeAttribute);
                               // True only for a single transaction named
                               // modify-element-attribute. Used together with the previous event's
                               // flag in the group-rollback branch.
                               bool isModifyElementAttributesTran = e.GetTransactionNames()?.Count == 1
                                                                    && string.Equals(e.GetTransactionNames().FirstOrDefault(), Resources.Transaction_ModifyElementAttribute);
                               bool hasRenameTypeTran = e.GetTransactionNames().Any(x => string.Equals(x, InterceptedTransactionHelper.TransactioName_RenameType));
                               // The selection is read through a new UIDocument for this document,
                               // to tell a type rename from an instance edit.
                               var uiDocument = new UIDocument(document);
                               var selectedFamilyInstances = uiDocument.Selection.GetElementIds()?
                                   .Select(x => document.GetElement(x) as FamilyInstance)
                                   .Where(x => x != null);
                               // A rename counts as a type rename only on commit and only when no
                               // family instance is selected; with instances selected the same
                               // transaction name is not treated as a type rename.
                               bool isRenameTypeTran = hasRenameTypeTran && e.Operation == UndoOperation.TransactionCommitted && !(selectedFamilyInstances?.Any() ?? false);
                               // Set when any collected event is a cancel event. When set, the
                               // type undo external event is raised and the handler returns early.
                               bool requiresTypeUndo = false;

                               // By precedence, this runs when the type properties dialog is open
                               // or a type rename occurred and the operation is a commit, or on
                               // any rollback regardless of dialog state.
                               if ((IsTypePropertiesDialogOpen | isRenameTypeTran) && e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack)
                               {
                                   // Keeps only modified elements that are ElementType. The query
                                   // is deferred and is re-run by both Any and the foreach below.
                                   var modifiedTypes = e.GetModifiedElementIds()
                                       .Select(x => document.GetElement(x))
                                       .Where(x => x is ElementType)
                                       .Select(x => x as ElementType);
                                   if (modifiedTypes != null && modifiedTypes.Any())
                                   {
                                       // Makes sure the active command event is added at most once
                                       // per change event, even when several types were modified.
                                       bool activeCommandEventAdded = false;
                                       // One list collects events for all modified types, so a
                                       // cancel event raised for an earlier type still forces the
                                       // undo after later types are checked.
                                       var userEvents = new List<GuardianCommandIntervention.CommandBindingIntervention.UserEventDataForRules>();
                                       foreach (ElementType elementType in modifiedTypes)
                                       {
                                           if (elementType == null)
                                               continue;

                                           isModifyTypeAttributesTran = true;
                                           FamilyTypeProtectionSettings typeProtectionSettings = applicableUserInteractionSettings?.FamilyTypeProtectionSettings;
                                           // The settings check adds its events to userEvents
                                           // directly. The current TypeProtectionApplied value is
                                           // passed in, so an already-shown protection can be
                                           // taken into account.
                                           GuardianCommandIntervention.CommandBindingIntervention.CheckForTypeProtectionSettings("Guardian_FamilyTypeProtection", document, elementType, projectCookie, TypeProtectionApplied, userEvents);

                                           string activeCommandCode = CommandMonitor.Instance.GetActiveCommandsCode();
                                           // For these four command codes, the active command is
                                           // added as an event, after resetting the watch, so the
                                           // command's activity is logged along with the
                                           // protection events.
                                           if (activeCommandCode == "Arrowheads" || activeCommandCode == "CalloutTags" || activeCommandCode == "ElevationTags" || activeCommandCode == "SectionTags")
                                           {
                                               if (!activeCommandEventAdded)
                                               {
                                                   PostableCommandSettings activeCommand = CommandMonitor.Instance.GetActiveCommand();
                                                   if (activeCommand != null)
                                                   {
                                                       CommandMonitor.Instance.ResetWatch();
                                                       userEvents.Add(new GuardianCommandIntervention.CommandBindingIntervention.UserEventDataForRules { PostableCommandSettingsForLogEvents = activeCommand });
                                                       activeCommandEventAdded = true;
                                                   }
                                               }
                                           }

                                           // A cancel event already forces the undo. Otherwise
                                           // rules are evaluated, but only if rule-based
                                           // protection has not yet been applied since the last
                                           // rollback.
                                           if (userEvents.Any(x => x.IsForCancelEvent))
                                           {
                                               requiresTypeUndo = true;
                                           }
                                           else if (!TypeRuleBasedProtectionApplied)
                                           {
                                               var matchedRules = new List<GuardianCommandIntervention.CommandBindingIntervention.ElementAndMatchedRulesDetail>();
                                               // The evaluation context and feature set are built
                                               // for each element type, so every type is tested
                                               // against the rules on its own.
                                               var evaluationContext = ConditionEvaluationContext.PrepareFor_FamilyTypeProtectionEvaluation(elementType, document);
                                               var featureSet = FeatureConditionSet.GetFeatureSetFor(NestedConditionFeatureSetTypes.FamilyTypeProtection, false, 1);
                                               // Rules run in ascending OrderNumber, and every
                                               // passing rule is collected, not just the first. For
                                               // example, rules numbered 3, 1 and 2 are tried as 1,
                                               // 2, 3, and if 1 and 3 pass, both are matched.
                                               List<IOrderableRule> orderedRules = typeProtectionSettings?.Rules?.OrderBy(x => x.OrderNumber).ToList();
                                               if (orderedRules != null && orderedRules.Any())
                                               {
                                                   foreach (IOrderableRule rule in orderedRules)
                                                   {
                                                       if (rule != null && rule.DoesPass(evaluationContext, featureSet))
                                                       {
                                                           matchedRules.Add(new GuardianCommandIntervention.CommandBindingIntervention.ElementAndMatchedRulesDetail { SelectedElement = elementType, MatchingRule = rule });
                                                       }
                                                   }

                                                   // Matched rules are turned into user events; a null
                                                   // result is tolerated and adds nothing.
                                                   var ruleEvents = GuardianCommandIntervention.CommandBindingIntervention.CheckForMatchedRules(document, matchedRules, "Guardian_FamilyTypeProtection", null, null, null, null);
                                                   if (ruleEvents != null)
                                                   {
                                                       userEvents.AddRange(ruleEvents);
                                                   }
                                                   if (userEvents != null && userEvents.Any(x => x.IsForCancelEvent))
                                                   {
                                                       requiresTypeUndo = true;
                                                   }
                                               }
                                           }
                                       }

                                       // Renames leave the flags untouched. Otherwise events
                                       // without a rule name set TypeProtectionApplied, and events
                                       // with one set TypeRuleBasedProtectionApplied. For example,
                                       // events with RuleName null and "R1" set both. These flags
                                       // only become true here; the rollback step above clears
                                       // them.
                                       if (!isRenameTypeTran)
                                       {
                                           TypeProtectionApplied = TypeProtectionApplied || userEvents.Any(x => string.IsNullOrEmpty(x?.PostableCommandSettingsForLogEvents?.RuleName));
                                           TypeRuleBasedProtectionApplied = TypeRuleBasedProtectionApplied || userEvents.Any(x => !string.IsNullOrEmpty(x?.PostableCommandSettingsForLogEvents?.RuleName));
                                       }

                                       // All collected events, from settings, the active command
                                       // and rules, are handled together in one call.
                                       GuardianCommandIntervention.CommandBindingIntervention.HandleUserEventForRules(document, userEvents);
                                       // Only the first correlated event is used. The calls replay
                                       // a watched command in order: capture before-data, watch,
                                       // mark complete, then capture after-data and log.
                                       if (CommandMonitor.Instance.CorelatedEventsData.Any())
                                       {
                                           var correlatedEvent = CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault();
                                           CommandMonitor.Instance.CaptureBeforeData(document, correlatedEvent.PostableCommandSettingsForLogEvents, null, null, null, correlatedEvent.OverrideSource, correlatedEvent.ModeOnOverride);
                                           CommandMonitor.Instance.WatchFor(document, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                                           CommandMonitor.Instance.HandleCommandCompleted();
                                           CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(document);
                                       }
                                   }
                               }
                               else if ((isPrevModifytypeattributesTran && e.Operation == UndoOperation.TransactionGroupRolledBack) & isModifyElementAttributesTran)
                               {
                                   requiresTypeUndo = true;
                               }

                               // The undo cannot happen inside DocumentChanged, where Revit keeps
                               // the document read-only. The flags are saved for the next event,
                               // the handler is put in undo mode and raised, the dialogs are
                               // closed, and the return skips all later sections.
                               if (requiresTypeUndo)
                               {
                                   isPrevModifytypeattributesTran = isModifyTypeAttributesTran;
                                   isPrevModifyelementattributesTran = isModifyElementAttributesTran;
                                   IsPrevRenameTypeTran = isRenameTypeTran;
                                   ModifyTypeExternalEventHandler.Options.Document = document;
                                   ModifyTypeExternalEventHandler.Options.UndoOperation = true;
                                   if (!ModifyTypeExternalEvent.IsPending)
                                   {
                                       ModifyTypeExternalEvent.Raise();
                                   }
                                   CloseModifyTypeAssociatedDialogs(true);
                                   return;
                               }
                               // Without an undo, the element-attribute memory is cleared so a
                               // later group rollback does not match it.
                               isPrevModifyelementattributesTran = false;
                           }
                       }
                   }

                   // A redo after a view template protection switches the pending view-template
                   // handler out of undo mode, so the redone change is kept.
                   if (ViewTemplateProtectionApplied || ViewTemplateRuleBasedProtectionApplied)
                   {
                       if (e.Operation == UndoOperation.TransactionRedone)
                       {
                           ModifyViewTemplateExternalEventHandler.Options.UndoOperation = false;
                       }
                   }

                   DiagnosticLogging.Instance.LogIfEnabled(() => $"ViewFilterProtectionApplied: {ViewFilterProtectionApplied}", () => ot);
                   if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectCookie)
                       || RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectCookie) && GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins)
                   {
                       if (applicableUserInteractionSettings?.EnableViewTemplateProtection == true)
                       {
                           if (e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack || e.Operation == UndoOperation.TransactionGroupRolledBack)
                           {
                               bool requiresViewTemplateUndo = false;
                               // Same precedence as the type check: a commit with the View
                               // Templates dialog open, or any rollback.
                               if (IsViewTemplatesDialogOpen && e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack)
                               {
                                   // Only the first modified view that is a template is checked;
                                   // any other modified templates in the same change are not
                                   // evaluated.
                                   var viewTemplate = e.GetModifiedElementIds()
                                       .Select(x => document.GetElement(x))
                                       .FirstOrDefault(x => (x as View)?.IsTemplate ?? false) as View;
                                   if (viewTemplate != null)
                                   {
                                       // The template name is stored in the shared static field
                                       // before any check runs.
                                       ModifiedViewTemplateName = viewTemplate.Name;
                                       ViewTemplateProtectionSettings viewTemplateProtectionSettings = applicableUserInteractionSettings?.ViewTemplateProtectionSettings;
                                       // Here the applied flag is overwritten, not OR-ed, with
                                       // whether the settings check produced events. It is read
                                       // before the active command event is added, so that event
                                       // does not count.
                                       var userEvents = GuardianCommandIntervention.CommandBindingIntervention.CheckForViewTemplateProtectionSettings("Guardian_ViewTemplateProtection", document, viewTemplate, projectCookie, ViewTemplateProtectionApplied);
                                       ViewTemplateProtectionApplied = userEvents.Any();

                                       // While the view template manager command is active, its
                                       // command event is attached for logging, after resetting
                                       // the watch.
                                       if (CommandMonitor.Instance.GetActiveCommandsCode() == "ManageViewTemplates")
                                       {
                                           PostableCommandSettings activeCommand = CommandMonitor.Instance.GetActiveCommand();
                                           if (activeCommand != null)
                                           {
                                               CommandMonitor.Instance.ResetWatch();
                                               userEvents.Add(new GuardianCommandIntervention.CommandBindingIntervention.UserEventDataForRules { PostableCommandSettingsForLogEvents = activeCommand });
                                           }
                                       }

                                       if (userEvents.Any(x => x.IsForCancelEvent))
                                       {
                                           requiresViewTemplateUndo = true;
                                       }
                                       else if (!ViewTemplateRuleBasedProtectionApplied)
                                       {
                                           var matchedRules = new List<GuardianCommandIntervention.CommandBindingIntervention.ElementAndMatchedRulesDetail>();
                                           var evaluationContext = ConditionEvaluationContext.PrepareFor_ViewTemplateProtectionEvaluation(viewTemplate, document);
                                           var featureSet = FeatureConditionSet.GetFeatureSetFor(NestedConditionFeatureSetTypes.ViewTemplateProtection, true, 1);
                                           // Rules are ordered by OrderNumber and every passing
                                           // rule is collected, as in the type section.
                                           List<IOrderableRule> orderedRules = viewTemplateProtectionSettings?.Rules?.OrderBy(x => x.OrderNumber).ToList();
                                           if (orderedRules != null && orderedRules.Any())
                                           {
                                               foreach (IOrderableRule rule in orderedRules)
                                               {
                                                   if (rule != null && rule.DoesPass(evaluationContext, featureSet))
                                                   {
                                                       matchedRules.Add(new GuardianCommandIntervention.CommandBindingIntervention.ElementAndMatchedRulesDetail { SelectedElement = viewTemplate, MatchingRule = rule });
                                                   }
                                               }

                                               var ruleEvents = GuardianCommandIntervention.CommandBindingIntervention.CheckForMatchedRules(document, matchedRules, "Guardian_ViewTemplateProtection", null, null, null, null);
                                               if (ruleEvents != null)
                                               {
                                                   userEvents.AddRange(ruleEvents);
                                                   // The rule-based flag is overwritten only when a
                                                   // result list came back; a null result leaves the
                                                   // previous value.
                                                   ViewTemplateRuleBasedProtectionApplied = ruleEvents.Any();
                                               }
                                               if (userEvents != null && userEvents.Any(x => x.IsForCancelEvent))
                                               {
                                                   requiresViewTemplateUndo = true;
                                               }
                                           }
                                       }

                                       // All events are handled together, then the first
                                       // correlated command is replayed through the monitor in the
                                       // same order as in the type section.
                                       GuardianCommandIntervention.CommandBindingIntervention.HandleUserEventForRules(document, userEvents);
                                       if (CommandMonitor.Instance.CorelatedEventsData.Any())
                                       {
                                           var correlatedEvent = CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault();
                                           CommandMonitor.Instance.CaptureBeforeData(document, correlatedEvent.PostableCommandSettingsForLogEvents, null, null, null, correlatedEvent.OverrideSource, correlatedEvent.ModeOnOverride);
                                           CommandMonitor.Instance.WatchFor(document, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                                           CommandMonitor.Instance.HandleCommandCompleted();
                                           CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(document);
                                       }
                                   }
                               }

                               // The undo is deferred to the external event, the View Templates
                               // dialogs are closed, and the return skips the filter, pin and
                               // analytics sections.
                               if (requiresViewTemplateUndo)
                               {
                                   ModifyViewTemplateExternalEventHandler.Options.Document = document;
                                   ModifyViewTemplateExternalEventHandler.Options.UndoOperation = true;
                                   if (!ModifyViewTemplateExternalEvent.IsPending)
                                   {
                                       ModifyViewTemplateExternalEvent.Raise();
                                   }
                                   CloseModifyViewTemplatesDialogs(true);
                                   return;
                               }
                               // The same element-attribute memory is cleared when no template
                               // undo is needed.
                               isPrevModifyelementattributesTran = false;
                           }
                       }
                   }

                   // A redo after a view filter protection switches the pending filter handler out
                   // of undo mode.
                   if (ViewFilterProtectionApplied || ViewFilterRuleBasedProtectionApplied)
                   {
                       if (e.Operation == UndoOperation.TransactionRedone)
                       {
                           ModifyViewFilterExternalEventHandler.Options.UndoOperation = false;
                       }
                   }

                   DiagnosticLogging.Instance.LogIfEnabled(() => $"IsViewFiltersDialogOpen: {IsViewFiltersDialogOpen}", () => ot);
                   if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectCookie)
                       || RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectCookie) && GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins)
                   {
                       if (applicableUserInteractionSettings?.EnableViewFilterProtection == true)
                       {
                           if (e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack || e.Operation == UndoOperation.TransactionGroupRolledBack)
                           {
                               bool requiresViewFilterUndo = false;
                               // A commit with the Filters dialog open, or any rollback, by the
                               // same precedence as above.
                               if (IsViewFiltersDialogOpen && e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack)
                               {
                                   var modifiedElements = e.GetModifiedElementIds().Select(x => document.GetElement(x));
                                   ICollection<ElementId> deletedElementIds = e.GetDeletedElementIds();
                                   var viewFilter = modifiedElements.FirstOrDefault(x => x is ParameterFilterElement) as ParameterFilterElement;
                                   // Deletions alone also trigger the check. In that case
                                   // viewFilter is null and is passed as null to the settings
                                   // check.
                                   if (viewFilter != null || deletedElementIds != null && deletedElementIds.Any())
                                   {
                                       ViewFilterProtectionSettings viewFilterProtectionSettings = applicableUserInteractionSettings?.ViewFilterProtectionSettings;
                                       var userEvents = GuardianCommandIntervention.CommandBindingIntervention.CheckForViewFilterProtectionSettings("Guardian_ViewFilterProtection", document, viewFilter, projectCookie, ViewFilterProtectionApplied);
                                       // Overwritten from the settings result, before any active
                                       // command event is added.
                                       ViewFilterProtectionApplied = userEvents.Any();

                                       // While the Filters command is active, its command event is
                                       // attached after resetting the watch.
                                       if (CommandMonitor.Instance.GetActiveCommandsCode() == "Filters")
                                       {
                                           PostableCommandSettings activeCommand = CommandMonitor.Instance.GetActiveCommand();
                                           if (activeCommand != null)
                                           {
                                               CommandMonitor.Instance.ResetWatch();
                                               userEvents.Add(new GuardianCommandIntervention.CommandBindingIntervention.UserEventDataForRules { PostableCommandSettingsForLogEvents = activeCommand });
                                           }
                                       }

                                       ViewFilterLight viewFilterLight = null;
                                       if (userEvents.Any(x => x.IsForCancelEvent))
                                       {
                                           requiresViewFilterUndo = true;
                                       }
                                       else if (!ViewFilterRuleBasedProtectionApplied)
                                       {
                                           var matchedRules = new List<GuardianCommandIntervention.CommandBindingIntervention.ElementAndMatchedRulesDetail>();
                                           // Rules are evaluated only when there is a filter
                                           // object to build the context from, so a delete-only
                                           // change gets no rule check.
                                           if (viewFilter != null || viewFilterLight != null)
                                           {
                                               var evaluationContext = ConditionEvaluationContext.PrepareFor_ViewFilterProtectionEvaluation(viewFilter, viewFilterLight, document);
                                               var featureSet = FeatureConditionSet.GetFeatureSetFor(NestedConditionFeatureSetTypes.ViewFilterProtection, true, 1);
                                               List<IOrderableRule> orderedRules = viewFilterProtectionSettings?.Rules?.OrderBy(x => x.OrderNumber).ToList();
                                               if (orderedRules != null && orderedRules.Any())
                                               {
                                                   foreach (IOrderableRule rule in orderedRules)
                                                   {
                                                       if (rule != null && rule.DoesPass(evaluationContext, featureSet))
                                                       {
                                                           // Each passing rule is recorded against the modified
                                                           // filter; rules run in OrderNumber order.
                                                           matchedRules.Add(new GuardianCommandIntervention.CommandBindingIntervention.ElementAndMatchedRulesDetail { SelectedElement = viewFilter, MatchingRule = rule });
                                                       }
                                                   }

                                                   var ruleEvents = GuardianCommandIntervention.CommandBindingIntervention.CheckForMatchedRules(document, matchedRules, "Guardian_ViewFilterProtection", null, null, null, null);
                                                   if (ruleEvents != null)
                                                   {
                                                       userEvents.AddRange(ruleEvents);
                                                       ViewFilterRuleBasedProtectionApplied = ruleEvents.Any();
                                                   }
                                                   if (userEvents != null && userEvents.Any(x => x.IsForCancelEvent))
                                                   {
                                                       requiresViewFilterUndo = true;
                                                   }
                                               }
                                           }
                                       }

                                       // Collected filter events are handled, then the first
                                       // correlated command is replayed through the monitor.
                                       GuardianCommandIntervention.CommandBindingIntervention.HandleUserEventForRules(document, userEvents);
                                       if (CommandMonitor.Instance.CorelatedEventsData.Any())
                                       {
                                           var correlatedEvent = CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault();
                                           CommandMonitor.Instance.CaptureBeforeData(document, correlatedEvent.PostableCommandSettingsForLogEvents, null, null, null, correlatedEvent.OverrideSource, correlatedEvent.ModeOnOverride);
                                           CommandMonitor.Instance.WatchFor(document, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                                           CommandMonitor.Instance.HandleCommandCompleted();
                                           CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(document);
                                       }
                                   }
                               }

                               // The undo is queued through the filter external event. The
                               // top-level window titled "Filters" is found by title and closed,
                               // and the return skips the rest of the handler.
                               if (requiresViewFilterUndo)
                               {
                                   ModifyViewFilterExternalEventHandler.Options.Document = document;
                                   ModifyViewFilterExternalEventHandler.Options.UndoOperation = true;
                                   if (!ModifyViewFilterExternalEvent.IsPending)
                                   {
                                       ModifyViewFilterExternalEvent.Raise();
                                   }
                                   CloseWindow(Soap.Windows.Win32.Functions.FindWindow(null, "Filters"));
                                   return;
                               }
                               isPrevModifyelementattributesTran = false;
                           }
                       }
                   }

                   // Only admins with remember-on-rename enabled keep the family/type id
                   // dictionary in step: it is updated from this change and then pruned of deleted
                   // ids.
                   if (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(projectCookie))
                   {
                       if (applicableUserInteractionSettings?.AskToRememberOnRenameFamily == true)
                       {
                           RevitSessionLocal.Instance.UpdateFamilyAndTypeIdDictionary(document, e, projectCookie);
                           RevitSessionLocal.Instance.RemoveFromFamilyAndTypeIdDictionary(document, e.GetDeletedElementIds()?.ToList());
                       }
                   }
                   #endregion

                   #region PIN PROTECTION  - PERMISSION BASED
                   DiagnosticLogging.Instance.LogIfEnabled(() => $"PromptUserForUnpin: {applicableUserInteractionSettings?.PromptUserForUnpin}", () => ot);
                   // Each pin-protection prompt below needs PromptUserForUnpin as well as its own
                   // setting and active messages.
                   if (applicableUserInteractionSettings?.PromptUserForUnpin == true)
                   {
                       if (applicableUserInteractionSettings?.PinProtectionSettings?.PromptToPinAndProtectAfterImportingCAD == true
                       && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                       {
                           // A CAD import is recognised when every transaction name is the
                           // import-vector-data name; only the ImportInstance elements it added
                           // are queued for pin prompts.
                           if (e.GetTransactionNames().All(x => string.Equals(x, Resources.Transaction_ImportVectorData)))
                           {
                               if (e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack)
                               {
                                   var allElements = e.GetAddedElementIds().Select(x => document.GetElement(x));
                                   IEnumerable<Element> importedQueue = allElements.Where(x => x is ImportInstance);
                                   if (importedQueue != null && importedQueue.Any())
                                   {
                                       var pinPermissibleElements = new List<Element>(importedQueue);
                                       PinElementsExternalEventInfo.Instance.AllCopyMonitoredElements = pinPermissibleElements.ToList();
                                       PinElementsExternalEventInfo.Instance.Document = e.GetDocument();
                                       if (!PinElementsExternalEvent.IsPending)
                                       {
                                           PinElementsExternalEvent.Raise();
                                       }
                                   }
                               }
                           }
                       }

                       if ((applicableUserInteractionSettings?.PinProtectionSettings?.PromptToPinAndProtectAfterImportingCAD == true 
                           || applicableUserInteractionSettings?.PinProtectionSettings?.PromptToPinAndProtectAfterCopyOrMonitoring == true)
                           && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive
                           )
                       {
                           // Every name must be copy or copy-from-copy-monitor. The ids of the
                           // elements added are stored per project for a later finish-mode
                           // transaction.
                           if (e.GetTransactionNames().All(x => string.Equals(x, Resources.Transaction_Copy) || string.Equals(x, Resources.Transaction_Copy_FromCopyMonitor)))
                           {
                               if (e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack)
                               {
                                   var modifiedElements = e.GetAddedElementIds().Select(x => document.GetElement(x));

                                   if (applicableUserInteractionSettings?.PinProtectionSettings?.PromptToPinAndProtectAfterImportingCAD == true)
                                   {
                                       IEnumerable<Element> importedQueue = modifiedElements.Where(x => x is ImportInstance);
                                       if (importedQueue != null && importedQueue.Any())
                                       {
                                           // Earlier stored ids for this project are resolved,
                                           // skipping any that no longer exist, and combined with
                                           // the newly imported CAD instances. For example, stored
                                           // id 50 plus new ImportInstance 101 queues 50 and 101.
                                           var pinPermissibleModifiedElements = RevitSessionLocal.Instance.ElementsForPinProtection.GetList(projectCookie)
                                               .Select(x => document.GetElement(new ElementId(x)))
                                               .Where(x => x != null)
                                               .ToList();
                                           pinPermissibleModifiedElements.AddRange(importedQueue);
                                           PinElementsExternalEventInfo.Instance.AllCopyMonitoredElements = pinPermissibleModifiedElements;
                                           PinElementsExternalEventInfo.Instance.Document = e.GetDocument();
                                           if (!PinElementsExternalEvent.IsPending)
                                           {
                                               PinElementsExternalEvent.Raise();
                                           }
                                       }
                                   }
                                   // The stored list is replaced with the ids of all elements this
                                   // copy added, imported or not. In the example above, adding 101
                                   // and 102 stores 101 and 102.
                                   RevitSessionLocal.Instance.ElementsForPinProtection.SetList(projectCookie, modifiedElements.Where(x=>x != null).Select(x=>x.Id.GetIdValue()).ToList());
                               }
                           }
                       }

                       DiagnosticLogging.Instance.LogIfEnabled(() => $"PromptToPinAndProtectAfterLinkingRevit: {applicableUserInteractionSettings?.PinProtectionSettings?.PromptToPinAndProtectAfterLinkingRevit}", () => ot);
                       if (applicableUserInteractionSettings?.PinProtectionSettings?.PromptToPinAndProtectAfterLinkingRevit == true
                           && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive
                           )
                       {
                           // A Revit link is recognised when every name is link-project or
                           // create-link-instance; only the added RevitLinkInstance elements are
                           // queued.
                           if (e.GetTransactionNames().All(x => string.Equals(x, Resources.Transaction_LinkRevitproject) || string.Equals(x, Resources.Transaction_CreateRevitlinkinstance)))
                           {
                               if (e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack)
                               {
                                   var modifiedElements = e.GetAddedElementIds().Select(x => document.GetElement(x));
                                   IEnumerable<Element> linkedQueue = modifiedElements.Where(x => x is RevitLinkInstance);

                                   if (linkedQueue != null && linkedQueue.Any())
                                   {
                                       var pinPermissibleElements = new List<Element>(linkedQueue);
                                       PinElementsExternalEventInfo.Instance.AllCopyMonitoredElements = pinPermissibleElements.ToList();
                                       PinElementsExternalEventInfo.Instance.Document = e.GetDocument();
                                       if (!PinElementsExternalEvent.IsPending)
                                       {
                                           PinElementsExternalEvent.Raise();
                                       }
                                   }
                               }
                           }
                       }

                       DiagnosticLogging.Instance.LogIfEnabled(() => $"PromptToPinAndProtectAfterCopyOrMonitoring: {applicableUserInteractionSettings?.PinProtectionSettings?.PromptToPinAndProtectAfterCopyOrMonitoring}", () => ot);
                       if (applicableUserInteractionSettings?.PinProtectionSettings?.PromptToPinAndProtectAfterCopyOrMonitoring == true
                           && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                       {
                           // On finish mode, the stored copy ids are resolved. Only elements that
                           // monitor elements in a link are passed, and the return ends processing
                           // for this event.
                           if (e.GetTransactionNames().All(x => string.Equals(x, Resources.Transaction_Finishmode)))
                           {
                               if (e.Operation == UndoOperation.TransactionCommitted || e.Operation == UndoOperation.TransactionRolledBack)
                               {
                                   var toBeMinedElements = RevitSessionLocal.Instance.ElementsForPinProtection.GetList(projectCookie).Select(x => document.GetElement(new ElementId(x)));
                                   // The Where is deferred, so resolving and filtering happen when
                                   // the handler enumerates the elements.
                                   PinElementsExternalEventInfo.Instance.AllCopyMonitoredElements = toBeMinedElements.Where(x => x?.GetMonitoredLinkElementIds() != null && x.GetMonitoredLinkElementIds().Any());
                                   PinElementsExternalEventInfo.Instance.Document = e.GetDocument();
                                   if (!PinElementsExternalEvent.IsPending)
                                   {
                                       PinElementsExternalEvent.Raise();
                                   }
                                   return;
                               }
                           }
                       }

                       DiagnosticLogging.Instance.LogIfEnabled(() => $"GuardianPausedFeatureFlags.IsMessagesAndPromptsActive: {GuardianPausedFeatureFlags.IsMessagesAndPromptsActive}", () => ot);
                       if(GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                       {
                           // Undoing or redoing a copy/monitor transaction drops this project's
                           // stored ids, so a later finish-mode transaction does not prompt for
                           // them.
                           if (e.GetTransactionNames().Any(x => string.Equals(x, Resources.Transaction_CopyMonitor)))
                           {
                               if (e.Operation == UndoOperation.TransactionUndone || e.Operation == UndoOperation.TransactionRedone)
                               {
                                   RevitSessionLocal.Instance.ElementsForPinProtection.RemoveList(projectCookie);
                               }
                           }
                       }
                   }
                   #endregion

                   // While processing or scanning is running, or for any operation other than a
                   // commit or rollback, such as undo or redo, changes only go to analytics.
                   bool anyViewOrFilterOperation = Global.IS_GUARDIAN_PROCESSING_OR_SCANNING
                                                   || (e.Operation != UndoOperation.TransactionCommitted
                                                       && e.Operation != UndoOperation.TransactionRolledBack);
                   if (anyViewOrFilterOperation)
                   {
                       AddElementsToAnalytics(document, projectCookie, e, ot: ot.Forward());
                       return;
                   }

                   bool addNonDataCommitment_ViewChange = false;
                   List<string> aggregated_NonDataCommitmentView_Changes = new List<string>();
                   string cleanUpTransactionGroupName = string.Empty;

                   // gather elements that qualify for bringing data to cache
                   var projectInfo = SessionLightCache.Instance.GetProjectInfo(projectCookie, false, nameof(DocumentChanged));
                   // Flags the event when a transaction name is on the project's intercept list,
                   // or on the property-duplication list with the duplicate prompt on. It collects
                   // those names and leaves the last name in cleanUpTransactionGroupName, which
                   // stays empty when there are none.
                   foreach (var tranName in e.GetTransactionNames())
                   {
                      if (InterceptedTransactionHelper.IsTransactionOnInterceptList(tranName, projectInfo) || (applicableUserInteractionSettings?.PromptUserForDuplicates == true && InterceptedTransactionHelper.IsTransactionOnPropertyDuplicationList(tranName)))
                      {
                          addNonDataCommitment_ViewChange = true;
                          aggregated_NonDataCommitmentView_Changes.Add(tranName);
                      }
                      cleanUpTransactionGroupName = tranName;
                   }

                   // Only the last transaction name is compared. For example, names [A, cleanup]
                   // match, while [cleanup, A] do not.
                   bool isLastTransactionSoapCleanup = InterceptedTransactionConfiguration.Soap_TransactionName_CleanupTranGroup.Equals(cleanUpTransactionGroupName);
                   DiagnosticLogging.Instance.LogIfEnabled(() => $"isLastTransactionSoapCleanup!=null: {isLastTransactionSoapCleanup}", () => ot);

                   // Events ending in the cleanup group only go to analytics.
                   if (isLastTransactionSoapCleanup)
                   {
                      AddElementsToAnalytics(document, projectCookie, e, ot: ot.Forward());
                      return;
                   }

                   // Intercepted names are gathered for the content UI only while incoming
                   // scanning is active; if it is paused, they fall through to the analytics
                   // branch.
                   if ((addNonDataCommitment_ViewChange) && GuardianPausedFeatureFlags.IsIncomingScanningAndProcessingActive)
                   {
                      DiagnosticLogging.Instance.LogIfEnabled(() => "Calling GatherDocumentChangeElementsForContentUI", () => ot);
                      // The extended interaction mode and the family-loaded flag are handed over
                      // and then cleared, the mode here and the flag in the finally, so each
                      // applies to one event only.
                      GatherDocumentChangeElementsForContentUI(document, projectCookie, aggregated_NonDataCommitmentView_Changes, currentWorkingWorkspaceInEffect, e, extendedInteractionMode, Storage.Has_FamilyLoadedIntoDocument_EventOccured_placeholderFlag, ot: ot.Forward());
                      extendedInteractionMode = null;
                   }
                   else if (!InterceptedTransactionHelper.AreAllTransactionsOnIgnoreList(e.GetTransactionNames()))
                   {
                      DiagnosticLogging.Instance.LogIfEnabled(() => "!InterceptedTransactionHelper.AreAllTransactionsOnIgnoreList(e.GetTransactionNames()): true", ()=>ot);
                      AddElementsToAnalytics(document, projectCookie, e, ot: ot.Forward());
                   }
                   // The warning-driven revise request is cleared for every event that reaches
                   // this point.
                   if (RequireReviseDeleteBinding_DueToWarning)
                   {
                       RequireReviseDeleteBinding_DueToWarning = false;
                   }
                   if(GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                   {
                       // The latest intercepted change event stored on the document decides
                       // whether the duplicate check is skipped this time.
                       SoapInterceptedDocumentStorage documentStorage = Storage.GetSoapInterceptedDocumentStorage(e.GetDocument());
                       SoapInterceptedDocChangeEventStorage soapInterceptedDocChangeEvent = documentStorage?.InterceptedDocumentChangeEvents?.LastOrDefault();
                       if (!DuplicateInterceptor.DuplicateCommandOverride.IsSkipDuplicateCheckOn(e, soapInterceptedDocChangeEvent))
                       {
                           // Command bindings are rebuilt unless the duplicate check is being
                           // skipped for this change.
                           GuardianCommandIntervention.Instance.ReviseCommandBinding(e.GetDocument());
                       }
                       // Clearing SkipDuplicateCheck after use makes a skip cover a single change
                       // event.
                       var duplicateCommandOverride = DuplicateInterceptor.DuplicateCommandOverride.GetInstanceIfExists();
                       if (duplicateCommandOverride != null)
                       {
                           duplicateCommandOverride.SkipDuplicateCheck = false;
                       }
                   }

                   #region Workset Filtering Maintenance
                   DiagnosticLogging.Instance.LogIfEnabled(() => $"document.IsWorkshared: {document.IsWorkshared}", () => ot);
                   // For workshared documents, element-to-workset pairs are kept per project: new
                   // ids are added, modified ids are updated and deleted ids are removed.
                   if (document.IsWorkshared)
                   {
                       var added = e.GetAddedElementIds().ToList();
                       var modified = e.GetModifiedElementIds().ToList();
                       var deleted = e.GetDeletedElementIds().ToList();
                       var projId = projectCookie;

                       RevitSessionLocal.Instance.AddNewElementsWorksetPairs(document, projId, added);
                       RevitSessionLocal.Instance.ModifyExistingElementsWorksetPair(document, projId, modified);
                       RevitSessionLocal.Instance.DeleteElementWorksetPairsFromDictionary(projId, deleted);
                   }
                   #endregion
                }
                catch ( Exception ex )
                {
                   // Inner failures are logged only when diagnostic logging is on; they do not
                   // reach the outer catch.
                   DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), ()=>ot);
                }
                finally {
                    // Reset after every event, so the family-loaded flag passed to content
                    // gathering refers to a single change.
                    Storage.Has_FamilyLoadedIntoDocument_EventOccured_placeholderFlag = false;

                   //last always, just to be safe
                   if (!string.IsNullOrEmpty(projectCookie)) 
                       AnalyticsBuffer.Instance.PrintStack(projectCookie);
                }
            }
            catch (Exception exs)
            {
                // Errors raised before or outside the inner try, such as in the cookie lookup, are
                // logged through LogException without a tracker.
                DiagnosticLogging.Instance.LogException(exs, null);
            }
            finally
            {
                // The exit line is written only when licensed, matching the license gate near the
                // top.
                if(LicenseInfo_IsAuthorized)
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - DocumentChanged, {e.Operation}", ()=>ot);
            }
        }
    }
}
