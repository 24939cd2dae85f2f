/*
 * Decides, for a Revit command about to run, whether the rules matched to its elements let it go
 * ahead, and builds the event records that report each outcome. CheckForMatchedRules first runs
 * the mirror and family protection check for the two mirror commands. If any record from that
 * check is a cancel, no rule is evaluated. Otherwise it walks the matches rule by rule, gathers
 * deleted and dependent element ids for delete-style commands, and either logs the event in
 * Monitor mode or shows a modal intervention dialog; a refusal ends the walk.
 * CheckForTypeProtectionSettings runs the same log-or-dialog flow for one element type's
 * protection setting and appends its record to the caller's list.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Newtonsoft.Json;
using Soap.CompanySettings;
using Soap.Mapping;
using Soap.Models;
using Soap.ProtectedTypes;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using static Soap.Mapping.MappingHelper;
using Element = Autodesk.Revit.DB.Element;
using Exception = System.Exception;
using File = System.IO.File;
using Visibility = System.Windows.Visibility;


namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        public partial class CommandBindingIntervention

        {
            /// <summary>
            /// Returns one record per rule group that was evaluated, with mirror check records
            /// first. A null or empty match list gives an empty list.
            /// </summary>
            public static List<UserEventDataForRules> CheckForMatchedRules(Document document, List<ElementAndMatchedRulesDetail> elementAndMatchedRuleList, string commandCode, IEnumerable<ElementId> filteredElementIds = null, 
                List<ElementId> dependentElementIdsToDelete=null, List<ElementId> dependentElements_withRules=null,List<ElementId> filteredElementIdsToShowAsPerDeleteProtectionRules=null)          {
                var postableCommandsForUserEvent = new List<UserEventDataForRules>();
                if (elementAndMatchedRuleList != null && elementAndMatchedRuleList.Any())
                {
                    //check for mirror protection and family prtoection settings
                    if (commandCode == PostableCommand.MirrorPickAxis.ToString() ||
                        commandCode == PostableCommand.MirrorDrawAxis.ToString())//mirror
                    {

                        // The mirror check's result replaces the empty list, so its records lead
                        // the returned list.
                        postableCommandsForUserEvent = CheckForMirrorAndFamilyProtectionSettings(commandCode, document, elementAndMatchedRuleList);
                    }

                    // A cancel from the mirror check skips every rule, and the mirror records are
                    // returned as they are.
                    if (!postableCommandsForUserEvent.Any(x => x.IsForCancelEvent))
                    {
                        // Each group holds the matches sharing one rule object. For example, three
                        // elements matched to rule A and one to rule B give two passes.
                        foreach (var rule in elementAndMatchedRuleList.Where(x => x.MatchingRule != null)
                            .GroupBy(x => x.MatchingRule))
                        {
                            if (rule.Key == null)
                                continue;

                            var postableCommand = new UserEventDataForRules();
                            // The settings are taken for this command code, and the validator is
                            // attached before the mode check.
                            var postableCommandSettings = rule.Key.GetPostableCommandSettings(commandCode);

                            postableCommandSettings.CompletionValidator =
                                CommandCompletionValidator.Create(postableCommandSettings);

                            // A rule with no mode is skipped, and later rules are still checked.
                            if (!postableCommandSettings.Mode.HasValue)
                                continue;

                            // Runs once for each rule group that has a mode, before the document
                            // cookie is read.
                            RevitSessionLocal.Instance.FetchWorkspaceInfo();

                            var projectCookie = MappingHelper.GetSoapDocumentCookie(document);

                            // Elements are gathered by RuleName rather than by group membership,
                            // so matches whose rules share a name are collected together.
                            var selectedElements = elementAndMatchedRuleList
                                .Where(x => x.MatchingRule != null && x.MatchingRule != null &&
                                            x.MatchingRule.RuleName == rule.Key.RuleName &&
                                            x.SelectedElement != null)
                                .Select(y => y.SelectedElement).ToList();

                            IEnumerable<ElementId> selectedElementIds = null;

                            // Deleted ids are flattened from every matching entry, so the same id
                            // can appear more than once here.
                            IEnumerable<ElementId>? deletedElementIds = elementAndMatchedRuleList
                                .Where(x => x.MatchingRule != null && x.MatchingRule != null &&
                                            x.MatchingRule.RuleName == rule.Key.RuleName &&
                                            x.DeletedElements != null)?.SelectMany(x => x.DeletedElements);

                            // These are the delete-style commands: the postable command with this
                            // numeric value, project browser delete and schedule row delete. Only
                            // they fill DeletedElements and SelectedElementInfoList; for any other
                            // command selectedElementIds stays null.
                            if (commandCode == ((PostableCommand) 32778).ToString() ||
                                string.Equals(commandCode, PRJBROWSER_DELETE_ID) ||
                                string.Equals(commandCode, SCHEDULE_DELETE_ROW_ID))
                            {
                                var allDeletedElementIds = new List<ElementId>();
                                if (deletedElementIds != null && deletedElementIds.Any())
                                {
                                    // These flags change which deleted elements count as
                                    // dependents. They are set only when
                                    // SoapApplication.IsSecretModeOn is true and stay false
                                    // otherwise.
                                    var isDeletingView = false;
                                    var isDeletingSheet = false;
                                    var isDeletingSchedule = false;
                                    var showDependentViews = false;
                                    var strikeOutFloors = false;

                                    var selectedElementsList = new List<Element>();

                                    // The copy lets the list be replaced below without changing
                                    // selectedElements.
                                    foreach (var item in selectedElements)
                                    {
                                        selectedElementsList.Add(item);
                                    }

                                    if (SoapApplication.IsSecretModeOn)
                                    {
                                        selectedElementsList = ListUtils.WhereNN(selectedElementsList).ToList();

                                        // GetType() compares exact runtime types. A ViewSheet or
                                        // ViewSchedule therefore does not set isDeletingView, even
                                        // though both derive from View.
                                        if (selectedElementsList?.Any(x => x.GetType() == typeof(View)) == true)
                                            isDeletingView = true;

                                        if (selectedElementsList?.Any(x => x.GetType() == typeof(ViewSheet)) == true)
                                            isDeletingSheet = true;

                                        if (selectedElementsList?.Any(x => x.GetType() == typeof(ViewSchedule)) == true)
                                            isDeletingSchedule = true;

                                        // A selected level sets both showDependentViews and
                                        // strikeOutFloors.
                                        if (selectedElementsList?.Any(x => x.Category?.BuiltInCategory == BuiltInCategory.OST_Levels) == true)
                                            showDependentViews = true;

                                        if (selectedElementsList?.Any(x => x.Category?.BuiltInCategory == BuiltInCategory.OST_Levels) == true)
                                            strikeOutFloors = true;

                                        // An in-place family instance sets only strikeOutFloors.
                                        if (selectedElementsList?.Any(x => x is FamilyInstance && (x as FamilyInstance)?.Symbol?.Family?.IsInPlace == true) == true)
                                            strikeOutFloors = true;
                                    }

                                    // Sheets and schedules reach the dependency check as one
                                    // combined flag.
                                    var isDeletingSheetOrSchedule = isDeletingSheet | isDeletingSchedule;

                                    var allDeletedElements = new List<Element>();
                                    foreach (var item in deletedElementIds)
                                    {
                                        allDeletedElements.Add(document.GetElement(item));
                                    }


                                    // A deleted element is kept as a dependent only if it is still
                                    // a valid object and passes both RevitUtils checks with the
                                    // flags above.
                                    var dependentIds = allDeletedElements?.Where(x => 
                                            x.IsValidObject &&
                                            RevitUtils.IsValidDependentType(x) &&
                                            RevitUtils.IsValidDependentElementCategoryForRuleBased(x, showDependentViews, isDeletingView, isDeletingSheetOrSchedule, strikeOutFloors))
		                                .Select(x => x.Id)
		                                .ToList();

	                                // Union keeps the selected ids first and drops duplicates. For
	                                // example, selected {1, 2} and dependents {2, 5} give {1, 2,
	                                // 5}.
	                                allDeletedElementIds =
                                        selectedElements?.Select(x => x.Id).Union(dependentIds)
                                            .ToList();

                                    //when deleting rooms, the dependent tag elements should be added
                                    var roomElementIds = selectedElements?.Where(x => x.Category?.BuiltInCategory == BuiltInCategory.OST_Rooms).ToList();
                                    if (roomElementIds != null && roomElementIds.Any())
                                    {
                                        // For selected rooms, the room ids are removed from the
                                        // list and their tag ids are added. For example, room 10
                                        // and wall 11 with tags 20 and 21 turn {10, 11} into {11,
                                        // 20, 21}.
                                        var roomsDependentTagElementIds = GetRoomsDependentTagElementIds(document, roomElementIds);

	                                    allDeletedElementIds = allDeletedElementIds
		                                    .Except(roomElementIds.Select(x => x.Id))
		                                    .ToList();
	                                    allDeletedElementIds.AddRange(roomsDependentTagElementIds);
                                    }

                                    // Tag ids can repeat ids that are already listed, so the list
                                    // is deduplicated again.
                                    allDeletedElementIds = allDeletedElementIds?.Distinct().ToList();
                                }
                                else if (selectedElements != null)
                                {
                                    // With no deleted ids, only the selected elements are reported
                                    // as deleted.
                                    allDeletedElementIds = selectedElements.Select(x => x.Id).ToList();
                                }

                                // DeletedElements comes from the combined id list.
                                // SelectedElementInfoList covers only the distinct selected
                                // elements.
                                postableCommand.DeletedElements = allDeletedElementIds?
                                    .Select(x => ElementInfo.Create(document, x)).ToList();
                                postableCommand.SelectedElementInfoList = selectedElements?.Distinct()
                                    .Select(x => ElementInfo.Create(document, x.Id)).ToList();

                                selectedElementIds = selectedElements?.Select(x => x.Id);
                            }

                            // The mode is resolved from the settings hierarchy for this project
                            // cookie and then reduced to a single InterventionModeType.
                            var interventionModeTypeHierarchical =
                                postableCommandSettings.GetEffectiveModeType(projectCookie);
                            var modeType = GetInterventionMode(interventionModeTypeHierarchical);

                            // In Monitor mode the settings are stamped with the resolved mode and
                            // no dialog is shown.
                            if (modeType == InterventionModeType.Monitor) //log the event
                            {
                                postableCommandSettings.Mode = (int) modeType;
                                postableCommandSettings.ModeType = modeType;
                                postableCommand.PostableCommandSettingsForLogEvents = postableCommandSettings;
                                if (selectedElements != null && selectedElements.Any())
                                {
                                    postableCommand.SelectedElements.AddRange(selectedElements);
                                }

                                postableCommandsForUserEvent.Add(postableCommand);
                            }
                            else //log active event and show dialog
                            {
                                // overrideSource is filled by the snooze check and is recorded on
                                // the event whether or not the command is snoozed.
                                var snoozeCommand = ShouldSnoozeCommand(document, postableCommandSettings, out string overrideSource);

                                if (!snoozeCommand)
                                {
                                    CompanySettings.GuardianInterventionView guardianInterventionView;
                                    // Delete-style commands get a dialog 540 high.
                                    if (commandCode == ((PostableCommand) 32778).ToString() ||
                                        string.Equals(commandCode, PRJBROWSER_DELETE_ID) || string.Equals(commandCode, SCHEDULE_DELETE_ROW_ID))                                        
                                        guardianInterventionView = new CompanySettings.GuardianInterventionView { Height = 540 };
                                    else
                                        guardianInterventionView = new CompanySettings.GuardianInterventionView();

                                    // The view model receives the selected ids and the raw deleted
                                    // ids minus the selected ones. It does not receive the
                                    // combined list built above, so room tags and the dependent
                                    // filter do not affect what it is given.
                                    var guardianInterventionViewModel =
                                        GuardianInterventionViewModel.CreateForMasterPostableCommand(
                                            document,
                                            postableCommandSettings,
                                            null,
                                            null,
                                            null,
                                            null,
                                            null,
                                            false,
                                            null,
                                            false,
                                            selectedElementIds,
                                            deletedElementIds?.Except(selectedElements.Select(x => x.Id)));
                                    guardianInterventionView.DataContext = guardianInterventionViewModel;
                                    guardianInterventionViewModel.AssociatedWindow = guardianInterventionView;
                                    guardianInterventionViewModel.IsForCompanyLevelCommand = false;

                                    // ShowDialog blocks until the window closes. Only true counts
                                    // as continuing; false or null cancel.
                                    var overrideContinue = guardianInterventionView.ShowDialog();

                                    // The admin message is appended only when the rule's own
                                    // message is blank, and the settings object carries it into
                                    // the logged event.
                                    if (string.IsNullOrWhiteSpace(postableCommandSettings.MessageRtf) &&
                                         !string.IsNullOrWhiteSpace(guardianInterventionViewModel.AdminMessageRtf))
                                    {
                                        postableCommandSettings.MessageRtf += guardianInterventionViewModel.AdminMessageRtf;
                                    }
                                    postableCommand.OverrideSource = overrideSource;
                                    postableCommand.UserComment = guardianInterventionViewModel.UserComment;
                                    if (selectedElements != null && selectedElements.Any())
                                    {
                                        postableCommand.SelectedElements.AddRange(selectedElements);
                                    }

                                    // Continuing adds a normal record, and the next rule group is
                                    // then evaluated.
                                    if (overrideContinue == true)
                                    {
                                        postableCommand.PostableCommandSettingsForLogEvents = postableCommandSettings;
                                        postableCommandsForUserEvent.Add(postableCommand);
                                    }
                                    else
                                    {
                                        // A cancel adds a record flagged IsForCancelEvent and
                                        // breaks the loop, so later rules are not evaluated or
                                        // logged.
                                        postableCommand.PostableCommandSettingsForLogEvents = postableCommandSettings;
                                        postableCommand.IsForCancelEvent = true;
                                        postableCommandsForUserEvent.Add(postableCommand);
                                        break;
                                    }
                                }
                                else
                                {
                                    // A snoozed command shows no dialog and is logged as a Monitor
                                    // override, whatever mode the rule resolved to.
                                    postableCommand.ModeOnOverride = InterventionModeType.Monitor.ToString();
                                    postableCommand.OverrideSource = overrideSource;
                                    postableCommand.PostableCommandSettingsForLogEvents = postableCommandSettings;

                                    if (selectedElements != null && selectedElements.Any())
                                    {
                                        postableCommand.SelectedElements.AddRange(selectedElements);
                                    }

                                    postableCommandsForUserEvent.Add(postableCommand);
                                }
                            }
                        }
                    }
                }

                // Records appear in rule group order and end with the cancel record, if there is
                // one.
                return postableCommandsForUserEvent;
            }

            /// <summary>
            /// Adds its record to the caller's list instead of returning one. It does nothing when
            /// typeProtectionApplied is true or the type stores no protection setting.
            /// </summary>
            public static void CheckForTypeProtectionSettings(string commandCode, Document document,
                ElementType elementType, string projectCookie, bool typeProtectionApplied,
                List<UserEventDataForRules> postableCommandsForUserEvent)
            {
                if (typeProtectionApplied)
                    return;

                var typeProtectionSettings =
                    ProtectedTypeExtensibleStorageHelper.GetTypeProtectionInfo(elementType)?.TypeProtectionSetting;

                if (typeProtectionSettings == null)
                    return;

                // Settings built from the type's protection setting get a fixed command name and
                // message, so the logged event shows type protection instead of the original
                // command.
                var postableCommandSettings = GetPostableCommandSettings(typeProtectionSettings);

                postableCommandSettings.CommandCode = commandCode;
                postableCommandSettings.CommandInterventionMessage = Properties.Resources.Common_Type_protection;
                postableCommandSettings.CommandName = "Command: Family Type Protection";
                postableCommandSettings.CompletionValidator =
                    CommandCompletionValidator.Create(postableCommandSettings);

                var postableCommand = new UserEventDataForRules();

                // The mode is resolved the same way as in CheckForMatchedRules, from the hierarchy
                // for this project cookie.
                var interventionModeTypeHierarchical =
                    postableCommandSettings.GetEffectiveModeType(projectCookie);
                var modeType = GetInterventionMode(interventionModeTypeHierarchical);

                // In Monitor mode the record is logged with the type as its element, and the
                // method returns without showing a dialog.
                if (modeType == InterventionModeType.Monitor) //log the event
                {
                    postableCommandSettings.Mode = (int) modeType;
                    postableCommandSettings.ModeType = modeType;
                    postableCommand.PostableCommandSettingsForLogEvents = postableCommandSettings;
                    if (elementType != null)
                    {
                        postableCommand.SelectedElements.Add(elementType);
                    }
                    postableCommandsForUserEvent.Add(postableCommand);

                    return;
                }

                // The dialog keeps its default size, and there is no snooze check on this path.
                var guardianInterventionView = new CompanySettings.GuardianInterventionView();

                // Only the document and settings are given to the view model; element ids are not
                // passed.
                var guardianInterventionViewModel =
                    GuardianInterventionViewModel.CreateForMasterPostableCommand(document, postableCommandSettings, null);
                guardianInterventionView.DataContext = guardianInterventionViewModel;
                guardianInterventionViewModel.AssociatedWindow = guardianInterventionView;
                guardianInterventionViewModel.IsForCompanyLevelCommand = false;

                // As with the rule dialog, only true continues.
                var overrideContinue = guardianInterventionView.ShowDialog();

                // The admin message fills the settings message only when the setting's own message
                // is blank.
                if (string.IsNullOrWhiteSpace(postableCommandSettings.MessageRtf) &&
                    !string.IsNullOrWhiteSpace(guardianInterventionViewModel.AdminMessageRtf))
                {
                    postableCommandSettings.MessageRtf += guardianInterventionViewModel.AdminMessageRtf;
                }
                postableCommand.UserComment = guardianInterventionViewModel.UserComment;

                if (elementType != null)
                {
                    postableCommand.SelectedElements.Add(elementType);
                }
                // No loop is stopped here, so a cancel is signalled only by IsForCancelEvent on
                // the added record.
                if (overrideContinue == true)
                {
                    postableCommand.PostableCommandSettingsForLogEvents = postableCommandSettings;
                    postableCommandsForUserEvent.Add(postableCommand);
                }
                else
                {
                    postableCommand.PostableCommandSettingsForLogEvents = postableCommandSettings;
                    postableCommand.IsForCancelEvent = true;
                    postableCommandsForUserEvent.Add(postableCommand);
                }
            }
        }
    }
}
