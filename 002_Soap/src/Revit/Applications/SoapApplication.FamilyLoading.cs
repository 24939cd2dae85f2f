/*
 * Decides whether Revit family loads may proceed and records what happens when they do. Before a
 * load, the library check runs ordered location rules against the source .rfa path, and the
 * edit-family check runs stored per-family protection and then ordered edit-family rules. Either
 * check can show an intervention dialog and cancel the load. After a successful load, the
 * loaded-event handler completes any location-check logging and copies a pending protection
 * setting onto the new family. The checks share state through extendedInteractionMode,
 * FamilyLoadingCancelled, FamilyExtensibleSetting and the CommandMonitor singleton, and a separate
 * helper turns task dialog ids into flags about how a central or transmitted file is being opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Utils;
using Autodesk.Revit.UI.Events;
using System.Windows;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Soap.LoadIntersepter.RevitKnowledgebase;
using SubRuleList = System.Collections.Generic.List<Soap.NestedCondition.Dialogs.IOrderableRule>;
using CheckResult = System.Tuple<bool, bool>;
using static Soap.Revit.Applications.GuardianCommandIntervention.CommandBindingIntervention;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.ProtectedFamilies;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using static Soap.Revit.Applications.GuardianCommandIntervention;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Toolkit.Uwp.Notifications;
using Autodesk.Revit.Attributes;
using Soap.Revit.ExternalEvents;
using Soap.Properties;
using System.Net.NetworkInformation;
using Yort.Ntp;
using Soap.Revit.Applications;
using Microsoft.AspNet.SignalR.Client;
using System.Collections;
using Autodesk.Revit.DB.Events;
using ConditionEvaluationContext = Soap.NestedCondition.Evaluation.ConditionEvaluationContext;
using System.ComponentModel.DataAnnotations;
using System.Reflection.Emit;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Autodesk.Revit.DB.DirectContext3D;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.IFC;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// Runs only when family library settings are enabled, and only for a first-time load from
        /// a file path. If the ordered rules reject the load, the event is cancelled when Revit
        /// allows it. If they accept it, the command monitor starts watching so the later loaded
        /// event can finish the log entry.
        /// </summary>
        private void FamilyLoading_checkForApprovedLocation(Document document,
               UserInteractionSettings applicableUserInteractionSettings, FamilyLoadingIntoDocumentEventArgs e, long? categoryId, string familyVersion)
        {
            if (applicableUserInteractionSettings.EnableFamilyLibrarySettings == true)
            {
                if (string.IsNullOrEmpty(e.FamilyPath))
                {
                    return;
                }
                // The name comparison is exact and case-sensitive, so a family already in the
                // document with the same name counts as a reload and skips the location check.
                var existingFamily = GetFamilyByName(document, e.FamilyName);
                if (existingFamily != null)
                {
                    return;
                }
                var checkCompletionStatus = false;
                // Rules are sorted ascending by OrderNumber, so the lowest number is evaluated
                // first. Missing settings or rules collapse to null through the null-conditionals
                // and end the check without cancelling.
                var orderedRulesList = applicableUserInteractionSettings
                    ?.FamilyLibraryProtectionSettings?.Rules?.OrderBy(x => x.OrderNumber)?.ToList();
                if (orderedRulesList != null && orderedRulesList.Any())
                {
                    // For example, FamilyPath "C:\Lib" and FamilyName "Door" give
                    // "C:\Lib\Door.rfa", which is the path the rules are evaluated against.
                    string path = Path.Combine(e.FamilyPath, e.FamilyName + ".rfa");
                    // A same-named family already returned above, so existingFamily is null at
                    // this point and the context is built from the path, category and version
                    // alone.
                    checkCompletionStatus = RuleEvaluationForFamilyLoading(path, document,
                        NestedConditionFeatureSetTypes.FamilyLibraryProtection, orderedRulesList,
                        existingFamily ?? default(Family), categoryId, familyVersion);
                }
                else
                {
                    return;
                }
                if (checkCompletionStatus)
                {
                    // Only the first correlated event entry supplies the settings used for the
                    // before-capture and for watching.
                    if (CommandMonitor.Instance.CorelatedEventsData.Any())
                    {
                        CommandMonitor.Instance.CaptureBeforeData(document, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                        CommandMonitor.Instance.WatchFor(document,
                            CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                    }
                }
                else
                {
                    // Some load events cannot be cancelled; in that case a rejected load simply
                    // goes ahead.
                    if (e.Cancellable)
                    {
                        e.Cancel();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Returns true without evaluating anything when the document is null. Otherwise the first
        /// rule in list order that passes becomes the match. The single detail is added to the list
        /// even when no rule passed, so the dialog helper always receives exactly one entry. The
        /// helper's boolean answer, under the "Guardian_FamilyLibrarySettings" code, decides
        /// whether the load continues.
        /// </summary>
        private bool RuleEvaluationForFamilyLoading(string path, Document document,
            NestedConditionFeatureSetTypes nestedConditionFeatureSetTypes, SubRuleList orderedRulesList,
            Family family, long? categoryId, string familyVersion)
        {
            var checkCompletionStatus = true;
            if (document != null)
            {
                var matchedRuleList = new List<ElementAndMatchedRulesDetail>();
                var featureSet = FeatureConditionSet.GetFeatureSetFor(nestedConditionFeatureSetTypes);
                var evaluationContext =
                    ConditionEvaluationContext.PrepareFor_FamilyLibraryProtectionEvaluation(path, family, document, categoryId, familyVersion);

                ElementAndMatchedRulesDetail matchedRulesDetail = new ElementAndMatchedRulesDetail();
                foreach (var rule in orderedRulesList)
                {
                    // Null rules are skipped, and the loop stops at the first pass, so later rules
                    // never override an earlier match.
                    if (rule != null && rule.DoesPass(evaluationContext, featureSet))
                    {
                        matchedRulesDetail.MatchingRule = rule;
                        break;
                    }
                }
                if (matchedRulesDetail.MatchingRule != null)
                {
                    // The matched rule's LocationInteractionMode is converted into the extended
                    // mode enum and kept in the shared extendedInteractionMode field.
                    extendedInteractionMode = (GuardianExtendedInteractionMode?)(((FamilyLibraryProtectionRule)matchedRulesDetail.MatchingRule).LocationInteractionMode.Value);
                }

                matchedRuleList.Add(matchedRulesDetail);
                checkCompletionStatus = GuardianCommandIntervention
                    .CommandBindingIntervention.CheckForMatchedRulesAndDisplayDialogForRules(document, matchedRuleList, "Guardian_FamilyLibrarySettings");
            }
            return checkCompletionStatus;
        }

        /// <summary>
        /// Works in two stages against a family that already exists in the document. First,
        /// protection stored on that family (Item2) is turned into command settings; if that leads
        /// to a cancel, the load is cancelled at once. Second, the ordered edit-family rules are
        /// evaluated, and the first passing rule produces its own intervention. If nothing cancels,
        /// the monitor captures before and after data and logs completion immediately.
        /// </summary>
        private static void FamilyLoading_checkForEditFamilyProtection(Document document,
               UserInteractionSettings applicableUserInteractionSettings,
               Tuple<Family, ElementProtectionExtensibleSetting> familyAndExtensibleStorageSettings,
               FamilyLoadingIntoDocumentEventArgs e,
               bool enableUserExperienceForAdmins)
        {
            if (applicableUserInteractionSettings?.EnableEditFamilyProtection == true)
            {
                var allRulesToProcess = new List<UserEventDataForRules>();
                var familyToProcess = GetFamilyByName(document, e.FamilyName);
                // A missing tuple or a null stored setting means the family carries no protection
                // of its own, so the first stage adds nothing.
                if (familyAndExtensibleStorageSettings != null && (familyAndExtensibleStorageSettings.Item2 != null))
                {

                    var masterPostableCommandSetting = new PostableCommandSettings
                    {
                        CommandCode = "Guardian_FamilyLoadingProtection",
                        CommandName = "Command: Overwrite Families Protection",
                        ModeType = familyAndExtensibleStorageSettings.Item2.InterventionTypeEnum,
                        Mode = familyAndExtensibleStorageSettings.Item2.InterventionType,
                        ReqComment = familyAndExtensibleStorageSettings.Item2.IsRequireComment,
                        SendEmail = familyAndExtensibleStorageSettings.Item2.IsInstantlyNotifyOnProtection,
                        Message = familyAndExtensibleStorageSettings.Item2.AdminComment,
                        MessageRtf = familyAndExtensibleStorageSettings.Item2.AdminCommentRtf,
                        RTFReference = familyAndExtensibleStorageSettings.Item2.Reference,
                        CommandInterventionMessage = Resources.CommandInterventionMessage_Overwrite_Families_Protection,
                    };
                    // The validator is created only after every field of the settings object is
                    // filled, because Create is given that object.
                    masterPostableCommandSetting.CompletionValidator = CommandCompletionValidator.Create(masterPostableCommandSetting);
                    var eventDataForRule = PrcessOverwriteFamilyProtection(document, familyAndExtensibleStorageSettings, e,
                    masterPostableCommandSetting, enableUserExperienceForAdmins);
                    if (familyToProcess != null)
                        eventDataForRule.SelectedElements.Add(familyToProcess);
                    allRulesToProcess.Add(eventDataForRule);
                }
                // At this point the list can only hold the stored-protection entry, so a cancel
                // here comes from the family's own protection.
                var matchedFamilyToCancel = allRulesToProcess.Any(x => x.IsForCancelEvent);
                if (matchedFamilyToCancel)
                {
                    HandleUserEventForRules(document, allRulesToProcess);
                    e.Cancel();
                    // FamilyLoadingCancelled is shared state, and the final branch of this method
                    // reads it.
                    FamilyLoadingCancelled = true;
                    return;
                }

                var applicable = applicableUserInteractionSettings?.EditFamilyProtectionSettings;
                IOrderableRule matchingRule = null;
                // Rule evaluation needs an existing family, so a first-time load with no family of
                // this name ends here after the stored-protection stage.
                if (familyToProcess == null)
                    return;
                var applicableEvaluationContext =
                        ConditionEvaluationContext.PrepareFor_ProtectedFamiliesProtectionEvaluation(familyToProcess, document);

                var featureSet = FeatureConditionSet.GetFeatureSetFor(NestedConditionFeatureSetTypes.EditFamilyProtection);
                var orderedRulesList = applicable?.Rules?.OrderBy(x => x.OrderNumber)?.ToList();
                // A null or empty rule list ends the method without touching the command monitor.
                if (orderedRulesList?.Any() != true)
                    return;

                foreach (var rule in orderedRulesList)
                {
                    if (rule != null && rule.DoesPass(applicableEvaluationContext, featureSet))
                    {
                        matchingRule = rule;
                        break;
                    }
                }
                if (matchingRule != null)
                {
                    // The matched rule supplies its own postable settings under the same command
                    // code as the stored-protection path.
                    var postableCommandSetting = matchingRule
                .GetPostableCommandSettings("Guardian_FamilyLoadingProtection");

                    postableCommandSetting.CompletionValidator =
                        CommandCompletionValidator.Create(postableCommandSetting);

                    var eventDataForRule = PrcessOverwriteFamilyProtection(document, familyAndExtensibleStorageSettings, e,
                        postableCommandSetting, enableUserExperienceForAdmins);
                    if (familyToProcess != null)
                        eventDataForRule.SelectedElements.Add(familyToProcess);
                    allRulesToProcess.Add(eventDataForRule);
                    // If stored protection also produced an entry, both entries are handled
                    // together in this call.
                    HandleUserEventForRules(document, allRulesToProcess);
                    if (allRulesToProcess.Any(x => x.IsForCancelEvent))
                    {
                        e.Cancel();
                        FamilyLoadingCancelled = true;
                    }
                }

                // Unlike the location check, which only starts watching, this path captures before
                // data, completes, and logs after data in one step.
                if (!FamilyLoadingCancelled)
                {
                    if (CommandMonitor.Instance.CorelatedEventsData.Any())
                    {
                        CommandMonitor.Instance.CaptureBeforeData(document, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                        CommandMonitor.Instance.WatchFor(document, CommandMonitor.Instance.CorelatedEventsData.FirstOrDefault().PostableCommandSettingsForLogEvents);
                        CommandMonitor.Instance.HandleCommandCompleted();
                        CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(document);
                    }
                }
                else
                {
                    if (e.Cancellable)
                        e.Cancel();
                    return;
                }
            }
        }

        /// <summary>
        /// Builds the user-event record for one protection setting. The effective mode is resolved
        /// for this document's cookie. Only Unknown or Prevent can show the dialog or cancel. In
        /// those modes, a snoozed command is logged as Monitor along with its override source;
        /// otherwise the dialog result decides, and a false result marks the record for cancel.
        /// Every other mode just attaches the settings for logging.
        /// </summary>
        private static UserEventDataForRules PrcessOverwriteFamilyProtection(
            Document document,
            Tuple<Family, ElementProtectionExtensibleSetting> familyAndExtensibleStorageSettings,
            FamilyLoadingIntoDocumentEventArgs e,
            PostableCommandSettings masterPostableCommandSetting,
            bool isMonitorAllCommandsForAdmins)
        {
            var eventDataForRule = new UserEventDataForRules();
            var commandOverride = string.Empty;
            var cookie = MappingHelper.GetSoapDocumentCookie(document);
            var currentMode = GuardianCommandIntervention.GetInterventionMode(masterPostableCommandSetting.GetEffectiveModeType(cookie));
            if (currentMode == InterventionModeType.Unknown ||
                currentMode == InterventionModeType.Prevent)
            {
                // ShouldSnoozeCommand writes the override source into commandOverride, which stays
                // an empty string until then.
                if (!CommandBindingIntervention.ShouldSnoozeCommand(document, masterPostableCommandSetting, out commandOverride))
                {
                    eventDataForRule.OverrideSource = commandOverride;
                    var showGuardianIntervention = ShowGuardianInterventionForEditFamilyProtection(document, "Guardian_FamilyLoadingProtection",
                        masterPostableCommandSetting, eventDataForRule, ListUtils.New(familyAndExtensibleStorageSettings));
                    if (showGuardianIntervention)
                    {
                        //don't cancel
                        eventDataForRule.PostableCommandSettingsForLogEvents = masterPostableCommandSetting;
                    }
                    else
                    {
                        eventDataForRule.PostableCommandSettingsForLogEvents = masterPostableCommandSetting;
                        eventDataForRule.IsForCancelEvent = true;
                    }
                }
                else
                {
                    eventDataForRule.ModeOnOverride = InterventionModeType.Monitor.ToString();
                    eventDataForRule.OverrideSource = commandOverride;
                    eventDataForRule.PostableCommandSettingsForLogEvents = masterPostableCommandSetting;
                }
            }
            else
            {
                eventDataForRule.PostableCommandSettingsForLogEvents = masterPostableCommandSetting;
            }

            return eventDataForRule;
        }

        /// <summary>
        /// Setting the nullable choice back to null means the next batch starts with no recorded
        /// choice for its first family.
        /// </summary>
        internal static void ResetBatchFamilyLoadingEventVariables()
        {
            BatchFamilyLoading_FirstFamilyUserChoice = default(bool?);
        }
        /// <summary>
        /// Returns null, with the out value null, when no family has that name. Otherwise it
        /// returns the family paired with its stored protection setting, which may itself be null,
        /// and the out value receives the full stored data.
        /// </summary>
        private static Tuple<Family, ElementProtectionExtensibleSetting> GetFamilyInterventionModeType(
           Document document, string familyName, out ProtectedElementExtensibleData elementExtensibleData)
        {
            var family = GetFamilyByName(document, familyName);
            elementExtensibleData = null;
            if (family != null)
            {
                var extensibleData = elementExtensibleData = ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(family);
                var settings = extensibleData?.FamilyProtectionSetting;
                return new Tuple<Family, ElementProtectionExtensibleSetting>(family, settings);
            }

            return null;
        }
        /// <summary>
        /// Scans every family in the document and returns the first exact, case-sensitive name
        /// match, or null when none matches.
        /// </summary>
        private static Family GetFamilyByName(Document document, string familyName)
        {
            var existingFamily = LoadIntersepter.RevitKnowledgebase.ElementStore
                .GetAllFamilies(document)
                .FirstOrDefault(x => string.Equals(x.Name, familyName));
            return existingFamily;
        }

        /// <summary>
        /// Holds a protection setting waiting to be copied onto the next successfully loaded
        /// family; the loaded-event handler clears it after use.
        /// </summary>
        private ProtectedElementExtensibleData FamilyExtensibleSetting { get; set; }
        /// <summary>
        /// Exits early when unlicensed, while Guardian itself is processing or scanning, or when
        /// incoming scanning is paused. Otherwise it finishes location-check logging for the new
        /// family and applies any pending protection setting. Both steps act only when the load
        /// succeeded.
        /// </summary>
        private void ControlledApplication_FamilyLoadedIntoDocument(object sender, FamilyLoadedIntoDocumentEventArgs e)
        {
            var ot = OperationTracker.NewEntry();
            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ControlledApplication_FamilyLoadedIntoDocument) + "()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(ControlledApplication_FamilyLoadedIntoDocument)}", () => ot);
                if (Global.IS_GUARDIAN_PROCESSING_OR_SCANNING)
                    return;
                if (!GuardianPausedFeatureFlags.IsIncomingScanningAndProcessingActive)
                    return;


                Document document = e.Document;
                if (document?.IsValidObject == true)
                {
                    var canBypassFamilyLoadingPatchForAdmins = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceSettings?.CustomInteractionSettings?.EnableMonitorAllCommandsForAdmin ?? false;
                    var cookie = MappingHelper.GetSoapDocumentCookie(document);
                    // This flag is set for every valid document that reaches here, whatever the
                    // load status.
                    Storage.Has_FamilyLoadedIntoDocument_EventOccured_placeholderFlag = true;
                    // The condition reduces to: the user is not an admin for this project, or is
                    // an admin with monitor-all-commands enabled.
                    if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(cookie) ||
                        (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(cookie) && canBypassFamilyLoadingPatchForAdmins))
                    {
                        if (e.Status == Autodesk.Revit.DB.Events.RevitAPIEventStatus.Succeeded)
                        {
                            CommandMonitor.Instance.SetBeforeSelectedElements(document,
                                ListUtils.New(e.NewFamilyId) as IEnumerable<ElementId>);
                            // Only the watch started by the library location check is completed
                            // here; other active commands are left for their own handlers.
                            if (string.Equals(CommandMonitor.Instance.GetActiveCommandsCode(),
                                "Guardian_FamilyLibrarySettings"))
                            {
                                CommandMonitor.Instance.CaptureAddionalElementInfoForNonApprovedFamilies(e.Document, e.NewFamilyId, e.FamilyPath);
                                CommandMonitor.Instance.HandleCommandCompleted();
                                CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(document);
                            }
                        }
                    }

                    // A failed load leaves the pending setting in place for the next event. A
                    // successful one clears it even when the new id does not resolve to a Family.
                    if (FamilyExtensibleSetting != null && e.Status == Autodesk.Revit.DB.Events.RevitAPIEventStatus.Succeeded)
                    {
                        var fam = document.GetElement(e.NewFamilyId) as Autodesk.Revit.DB.Family;
                        if (fam != null)
                        {
                            var existingProtectionInfo = ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(fam);
                            // A family that already carries its own protection setting keeps it;
                            // the pending setting is only written where none exists.
                            if (existingProtectionInfo?.FamilyProtectionSetting == null)
                            {
                                ProtectedElementExtensibleStorageHelper.SetProtectedFamilyInfoObject_familyProtection_withTransaction(
                                    fam, FamilyExtensibleSetting);
                            }
                        }

                        FamilyExtensibleSetting = null;
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                // The exit entry is logged under the same license condition as the entry log, so
                // unlicensed calls leave neither entry.
                if (LicenseInfo_IsAuthorized)
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(ControlledApplication_FamilyLoadedIntoDocument)}", () => ot);
            }
        }

        private void App_DisplayingOptionsDialog(object sender, DisplayingOptionsDialogEventArgs e)
        {
        }

        /// <summary>
        /// Maps Revit task dialog ids to the flags that describe how a file is being opened.
        /// Creating a new local marks a local open that is eligible for upgrade protection, while
        /// detaching marks a local open that is not. A name-in-use dialog counts as a local open
        /// only when its message matches the exact text. A transmitted-file dialog sets its flag
        /// until the external event runs.
        /// </summary>
        private void EvaluateCentralFileOpeningAndUpgradeValidity(TaskDialogShowingEventArgs args)
        {
            if (args != null)
            {
                switch (args.DialogId)
                {
                    case "TaskDialog_Confirm_Create_New_Local":
                        isCentralFileBeingOpnedLocally = true;
                        isValidForUpgradeProtection = true;
                        break;
                    case "TaskDialog_Detach_Model_From_Central":
                        isCentralFileBeingOpnedLocally = true;
                        isValidForUpgradeProtection = false;
                        break;
                    case "TaskDialog_File_Name_In_Use":
                        // The comparison is exact and ordinal, so any difference in the message
                        // text leaves the flag unchanged.
                        if (args.Message == "You are trying to create a new local copy with the same name as one that already exists. What do you want to do?")
                            isCentralFileBeingOpnedLocally = true;
                        break;
                    case "TaskDialog_Loading_Transmitted_File":
                        isFileBeingOpnedLocallyAfterDownloadingFromBim360 = true;
                        // The reset is queued as a one-time action, so the flag stays true only
                        // until the external event is raised and processed.
                        Soap.Revit.ExternalEvents.ActOnceFreeExternalEvent.Options.AddAction(() => { isFileBeingOpnedLocallyAfterDownloadingFromBim360 = false; });
                        ActOnceFreeExternalEvent.CheckAndRaise();
                        break;
                }
            }
        }

        private Document ProjectRelatedToLastDialogShowing_TaskDialog_Changes_Not_Saved { get; set; }
    }
}
