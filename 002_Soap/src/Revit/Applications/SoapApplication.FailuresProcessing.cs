/*
 * Enforces workspace interaction rules from Revit application events. Before a document operation,
 * the handler compares the file's stored format with the running version and, for the configured
 * document kinds, either monitors, prompts or cancels the operation. During failure processing,
 * warnings are matched against tracked failure definitions and grouped into user-action requests,
 * which may show a dialog, roll back the transaction, and are then logged. When a family loads,
 * its category is read from an already open family document or from the part atom XML extracted
 * from the family file, and then the approved-location and edit-family checks run. The handlers
 * share singleton state: the session's cached warnings are read before the warning loop and
 * refreshed after it, and FamilyExtensibleSetting is cleared and then reassigned on every
 * family-loading call.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.License;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using System.Xml.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
using Windows.UI.Notifications;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using System.Data;
using Microsoft.AspNet.SignalR.Client;
using FileInfo = System.IO.FileInfo;

namespace Soap.Revit.Applications
{   
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// Pre-document handler that returns early when prompts are paused, when the sender is null
        /// or when no basic file info can be parsed from the document path. All settings reached
        /// through null-conditional chains count as false when missing, so an incomplete workspace
        /// configuration turns the protection off rather than on.
        /// </summary>
        private void CheckAndPerformSaveOverEalierVersionProtection(Object sender, Autodesk.Revit.DB.Events.RevitAPIPreDocEventArgs e)
        {
            if (!GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                return;

            Autodesk.Revit.ApplicationServices.Application application = (Autodesk.Revit.ApplicationServices.Application)sender;
            if (application == null)
                return;

            // A null event, document or path is passed on as a null argument, and a null result
            // stops the check before any workspace lookup.
            BasicFileInfo parsedInfo = DocumentInformation.ExtractBasicFileInfo(e?.Document?.PathName);
            if (parsedInfo == null)
                return;

            WorkspaceInfo workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();

            bool isAdminMonitoringAll = workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.EnableMonitorAllCommandsForAdmin ?? false;

            // Rules apply to every non-admin, and to admins only when monitor-all is on. For
            // example, an admin with EnableMonitorAllCommandsForAdmin false is skipped entirely.
            if (workspaceInfo != null && (!LicenseInfo.HasAdminPriviledges || (LicenseInfo.HasAdminPriviledges && isAdminMonitoringAll)))
            {
                if (workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.EnableSaveOnEarlyVersionProtection ?? false)
                {
                    bool isSettingApplicableToSomeType = false;
                    bool isCoonditionSatisfiedToApplyIntervention = false;
                    bool isOpeningEarierVersion = false;

                    // The check is an exact string comparison of the file's format with the
                    // running version number. For example, "2022" against "2024" sets the flag,
                    // and so would any other mismatch in either direction.
                    if (!String.Equals(parsedInfo.Format, application.VersionNumber))
                    {
                        isOpeningEarierVersion = true;
                    }

                    DocumentInformation doc = DocumentInformation.Create(e.Document);
                    if (doc != null)
                    {
                        // The branches are tried in order and the first match wins. A workshared
                        // family with ForFamily off can still qualify through ForWorkshared. The
                        // non-workshared branch excludes templates and families, so those qualify
                        // only through their own flags.
                        if ((workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.SaveOnEarlyVersionProtectionSetting?.ProtectionFileType?.ForFamily ?? false)
                            && doc.IsFamily == true)
                        {
                            isSettingApplicableToSomeType = true;
                        }
                        else if ((workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.SaveOnEarlyVersionProtectionSetting?.ProtectionFileType?.ForTemplate ?? false)
                            && doc.IsProjectTemplate)
                        {
                            isSettingApplicableToSomeType = true;
                        }
                        else if ((workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.SaveOnEarlyVersionProtectionSetting?.ProtectionFileType?.ForNonWorkshared ?? false)
                            && doc.IsWorkshared == false && !doc.IsProjectTemplate && doc.IsFamily == false)
                        {
                            isSettingApplicableToSomeType = true;
                        }
                        else if ((workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.SaveOnEarlyVersionProtectionSetting?.ProtectionFileType?.ForWorkshared ?? false)
                            && doc.IsWorkshared == true)
                        {
                            isSettingApplicableToSomeType = true;
                        }

                        if (isSettingApplicableToSomeType)
                            isCoonditionSatisfiedToApplyIntervention = true;
                    }

                    if (isOpeningEarierVersion && isCoonditionSatisfiedToApplyIntervention)
                    {
                        // The settings are built without a document cookie, and their intervention
                        // message is replaced with a fixed text.
                        PostableCommandSettings settings = PostableCommandSettings.CreateSaveOverEarlyVerisonProtection(null, workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings);
                        settings.CommandInterventionMessage = "Saving over an earlier version of files:";

                        // The effective mode is resolved with a null cookie, so document-specific
                        // overrides play no part here.
                        InterventionModeType mode = GuardianCommandIntervention.GetInterventionMode(settings.GetEffectiveModeType(null));

                        // Monitor mode never prompts. It registers the watch and logs an
                        // intermediate event, and the SendEmail setting is what is passed as the
                        // suppressMessages argument.
                        if (mode == InterventionModeType.Monitor)
                        {
                            bool suppressMessages = workspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.SaveOnEarlyVersionProtectionSetting?.SendEmail ?? false;
                            CommandMonitor.Instance.WatchFor(null, settings);
                            CommandMonitor.Instance.UpdateIntermediateUserEventInfo(string.Empty, Resources.DialogValue_ActivityInterventionMode_Monitor, suppressMessages, string.Empty, string.Empty, String.Empty, null, mode);
                        }
                        else if (ShowGuardianInterventionForSaveOverEarlyVersionProtection(null, settings))
                        {
                            CommandMonitor.Instance.WatchFor(null, settings);
                        }
                        else if (e.Cancellable)
                        {
                            e.Cancel();
                            return;
                        }
                        // Reached after monitor mode, after an accepted prompt, or after a
                        // declined prompt on an event that cannot be cancelled.
                        CommandMonitor.Instance.IsProjectRegistered = false;
                    }
                }
            }
        }

        /// <summary>
        /// Failures-processing handler; every exception is logged and swallowed so Revit's failure
        /// processing continues. The exit log is written only when the license is authorized,
        /// matching the entry log, which is skipped for unauthorized sessions.
        /// </summary>
        private void ControlledApplication_FailuresProcessing(object sender, FailuresProcessingEventArgs e)
        {
            OperationTracker ot = OperationTracker.NewEntry();

            try
            {
                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(ControlledApplication_FailuresProcessing)}()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(ControlledApplication_FailuresProcessing)}()", () => ot);

                // The active view's document gives validity and the cookie, while the warnings'
                // own document is taken later from the failures accessor; the two can differ.
                Document document = ActiveViewDocument;

                if (document?.IsValidObject != true)
                    return;

                // Only warning severity is handled; errors are ignored. The query is lazy and is
                // re-evaluated by Any and again by the foreach.
                IEnumerable<FailureMessageAccessor> warnings = e?.GetFailuresAccessor()?.GetFailureMessages().Where(x => x.GetSeverity() == FailureSeverity.Warning);

                if (warnings == null || !warnings.Any())
                    return;

                WorkspaceInfo workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
                String cookie = document.GetSoapDocumentCookie();

                var setting = SoapCommonUtils.GetApplicableUserInteractionSettings(cookie);

                // Same rule as the save check: non-admins are always handled, and admins only when
                // the user experience for admins is enabled.
                if (!RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(cookie) ||
                        ((RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(cookie) && GuardianCommandIntervention.Instance.EnableUserExperienceForAdmins)))
                {
                    if (GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                    {
                        // Tracking must be explicitly enabled, and nothing is tracked while
                        // IsSyncOn is set.
                        if (setting?.EnableWarningTracking == true && !IsSyncOn)
                        {
                            // One-shot flag: the pass that happens while the warning dialog is
                            // opening is skipped, and the flag is cleared so the next pass runs
                            // normally.
                            if (GuardianCommandIntervention.Instance.IsWarningDialogBeingOpened)
                            {
                                GuardianCommandIntervention.Instance.IsWarningDialogBeingOpened = false;
                                return;
                            }

                            Document doc = e?.GetFailuresAccessor().GetDocument();
                            List<WarningInfo> newWarnings = new List<WarningInfo>();
                            List<RequestOptionsLogUserEventWithAdditionalInfo> userActionRequests = new List<RequestOptionsLogUserEventWithAdditionalInfo>();

                            // Snapshot of the warnings already known for this model. It is used to
                            // drop repeats of monitor-mode warnings and is refreshed by
                            // PopulateWarnings at the end.
                            List<WarningInfo> warningInfoOnTheModel = RevitSessionLocal.Instance.GetWarnings(cookie);

                            bool processingRollBack = false;

                            foreach (FailureMessageAccessor warning in warnings)
                            {
                                // The failure definition GUID string is matched by exact equality
                                // against the configured tracking entries. Untracked warnings are
                                // skipped without affecting the result.
                                String failureDefId = warning?.GetFailureDefinitionId()?.Guid.ToString();
                                WarningTrackingSetting warningTracking = setting?.WarningTrackingSettings?.WarningTrackings?.FirstOrDefault(x => String.Equals(x.FailureDefiniationId, failureDefId));

                                if (warningTracking != null)
                                {
                                    WarningInfo newWarning = WarningInfo.Create(doc, warning, warningTracking);

                                    // With no postable command settings for the tracking entry,
                                    // the warning is accepted (ok is true) and nothing is logged
                                    // for it.
                                    var snoozeSettings = GuardianCommandIntervention.CommandBindingIntervention.GetPostableCommandSettings(warningTracking);

                                    bool ok;

                                    if (snoozeSettings != null)
                                    {
                                        string cookieOfTargetDoc = doc.GetSoapDocumentCookie();

                                        // Non-monitor warnings are grouped by failure definition,
                                        // so only the first of each definition prompts. For
                                        // example, three warnings of definition A and one of B
                                        // yield two requests, and A's request holds three
                                        // warnings.
                                        if (GuardianCommandIntervention.GetInterventionMode(snoozeSettings.GetEffectiveModeType(cookieOfTargetDoc)) != InterventionModeType.Monitor
                                            && !processingRollBack)
                                        {
                                            var existingUserAction = userActionRequests.FirstOrDefault(x => x.WarningInfoList.Any(w => w.FailureDefinitionId == newWarning.FailureDefinitionId));

                                            if (existingUserAction?.WarningInfoList != null)
                                            {
                                                existingUserAction.WarningInfoList.Add(newWarning);

                                                ok = true;
                                            }
                                            else
                                            {
                                                // Each request carries the settings' mode type; the
                                                // command purpose code, rule GUID and settings type
                                                // are copied below for the activity log.
                                                RequestOptionsLogUserEventWithAdditionalInfo newUserAction =
                                                RequestOptionsLogUserEventWithAdditionalInfo.Create_Warning(doc,
                                                    ListUtils.New(newWarning),
                                                    newWarning.SendEmail,
                                                    setting,
                                                    snoozeSettings.ModeType);
                                                newUserAction.CommandName = Resources.Warning_Tracking_CommandName;

                                                // Following required to show it in the activity log
                                                newUserAction.CmdPrpsCode = snoozeSettings.CommandCode.GetGuardianCommandPurposeCode();
                                                newUserAction.RuleGuid = snoozeSettings.RuleGuid;
                                                newUserAction.SettingsType = (int)snoozeSettings.SettingsType;

                                                userActionRequests.Add(newUserAction);

                                                String messageComesFrom;

                                                // If the command is snoozed, no dialog is shown and
                                                // the request is logged as monitor mode with ok set.
                                                // Otherwise a modal dialog decides, and closing it
                                                // without a true result counts as declined.
                                                if (!GuardianCommandIntervention.CommandBindingIntervention.ShouldSnoozeCommand(doc, snoozeSettings, out messageComesFrom))
                                                {
                                                    GuardianInterventionView snoozedView = new GuardianInterventionView();
                                                    GuardianInterventionViewModel viewModel =
                                                        GuardianInterventionViewModel.CreateForMasterPostableCommand(doc, snoozeSettings, null);

                                                    snoozedView.DataContext = viewModel;
                                                    viewModel.AssociatedWindow = snoozedView;

                                                    ok = snoozedView.ShowDialog().GetValueOrDefault(false);

                                                    // The admin message from the view model is copied
                                                    // into the settings only when the settings had none,
                                                    // so an existing message is kept.
                                                    if (String.IsNullOrWhiteSpace(snoozeSettings.MessageRtf))
                                                    {
                                                        if (!String.IsNullOrWhiteSpace(viewModel.AdminMessageRtf))
                                                        {
                                                            snoozeSettings.MessageRtf = viewModel.AdminMessageRtf;
                                                        }
                                                    }

                                                    newUserAction.OverrideSource = messageComesFrom;
                                                    newUserAction.UserComment = viewModel.UserComment;
                                                }
                                                else
                                                {
                                                    String inteventionMode = InterventionModeType.Monitor.ToString();
                                                    newUserAction.DialogValue = inteventionMode;
                                                    newUserAction.ModeOnOverride = inteventionMode;
                                                    newUserAction.OverrideSource = messageComesFrom;

                                                    ok = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Monitor-mode warnings are collected only when absent
                                            // from the model snapshot, so a warning that persists
                                            // across transactions is logged once.
                                            if (!WarningInfo.DoesWarningExists(newWarning, warningInfoOnTheModel))
                                                newWarnings.Add(newWarning);
                                            ok = true;
                                        }
                                    }
                                    else
                                    {
                                        ok = true;
                                    }

                                    // On the first declined warning the transaction is set to roll
                                    // back, every request built so far is marked CANCELLED, and
                                    // the loop breaks, so later warnings are not examined.
                                    if (!ok)
                                    {
                                        if (!processingRollBack)
                                        {
                                            e.SetProcessingResult(FailureProcessingResult.ProceedWithRollBack);

                                            processingRollBack = true;

                                            foreach (var userAction in userActionRequests)
                                            {
                                                userAction.UserActionShortCode = "CANCELLED";
                                            }

                                            break;
                                        }
                                    }
                                }
                            }
                            // Each grouped request is logged along with the rollback flag. The
                            // returned task is not awaited, so the handler does not wait for
                            // logging to finish.
                            foreach (RequestOptionsLogUserEventWithAdditionalInfo request in userActionRequests)
                            {
                                MelreNixAppHelper.Instance.LogUserAction(request.ProjectGuid, request, processingRollBack).ConfigureAwait(false);
                            }

                            // New monitor-mode warnings are batched into one request, which asks
                            // for email if any of them has SendEmail set.
                            if (newWarnings != null && newWarnings.Any())
                            {
                                bool isSendEmail = newWarnings?.Any(x => x.SendEmail) ?? false;
                                RequestOptionsLogUserEventWithAdditionalInfo request = RequestOptionsLogUserEventWithAdditionalInfo.Create_Warning(doc, newWarnings, isSendEmail, setting, InterventionModeType.Monitor);
                                request.CommandName = Resources.Warning_Tracking_CommandName;

                                // After a rollback, this batch is also marked CANCELLED; it holds
                                // only warnings reached before the loop broke.
                                if (processingRollBack)
                                {
                                    request.UserActionShortCode = "CANCELLED";
                                }

                                MelreNixAppHelper.Instance.LogUserAction(request.ProjectGuid, request, processingRollBack).ConfigureAwait(false);
                            }

                            // Refreshes the session's cached warnings so the next pass's duplicate
                            // check sees the ones just handled.
                            RevitSessionLocal.Instance.PopulateWarnings(doc, cookie);
                        }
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
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(ControlledApplication_FailuresProcessing)}()", () => ot);
            }
        }

        /// <summary>
        /// Three states: null when no choice is stored, or true or false for a recorded choice.
        /// </summary>
        public static Nullable<bool> BatchFamilyLoading_FirstFamilyUserChoice { get; set; }

        /// <summary>
        /// Family-loading handler. FamilyExtensibleSetting is cleared before any early return, so a
        /// value from a previous load never survives a skipped call. Exceptions are logged with
        /// full details and swallowed.
        /// </summary>
        private void ControlledApplication_FamilyLoadingIntoDocument(object sender, Autodesk.Revit.DB.Events.FamilyLoadingIntoDocumentEventArgs e)
        {
            OperationTracker ot = OperationTracker.NewEntry();

            try
            {
                FamilyExtensibleSetting = null;

                if (!LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized($"{nameof(ControlledApplication_FamilyLoadingIntoDocument)}()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(ControlledApplication_FamilyLoadingIntoDocument)}", () => ot);

                // avoid infinite loop
                if (Global.IS_GUARDIAN_PROCESSING_OR_SCANNING)
                    return;

                // Skipped while incoming scanning and processing are paused.
                if (!GuardianPausedFeatureFlags.IsIncomingScanningAndProcessingActive)
                    return;

                Document document = e.Document;

                if (document?.IsValidObject != true)
                    return;

                bool isAdminMonitoringAll = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceSettings?.CustomInteractionSettings?.EnableMonitorAllCommandsForAdmin ?? false;
                // Besides the intervention mode, this returns the family's protected-element data,
                // which is stored in FamilyExtensibleSetting for the later checks.
                var commandInterventionType = GetFamilyInterventionModeType(document, e.FamilyName, out ProtectedElementExtensibleData familyExtensibleSetting);
                FamilyExtensibleSetting = familyExtensibleSetting;

                var cookie = document.GetSoapDocumentCookie();
                var setting = SoapCommonUtils.GetApplicableUserInteractionSettings(cookie);

                // Admins return here unless monitor-all is on. FamilyExtensibleSetting has already
                // been assigned by this point.
                if (RevitSessionLocal.Instance.HasAdminPriviledgesForThisProject(cookie) && !isAdminMonitoringAll)
                    return;

                // create family temp file and get category
                String tempFamFilePath = System.IO.Path.Combine(e.FamilyPath, e.FamilyName + ".rfa");
                // The family file path is built as FamilyPath plus FamilyName with ".rfa". The
                // category is null when it cannot be resolved.
                Nullable<Int64> familyCategory = CreateXmlFileAndGetCategory(tempFamFilePath, e.FamilyName, document);

                // The family file's format becomes the version passed to the location check, and
                // it stays empty when the file info cannot be read.
                String tempFamilyVersion = String.Empty;
                if (!String.IsNullOrEmpty(tempFamFilePath))
                {
                    var v = DocumentInformation.ExtractBasicFileInfo(tempFamFilePath);
                    if (v != null)
                        tempFamilyVersion = v.Format;
                }
                else
                {
                    tempFamilyVersion = document.Application.VersionNumber;
                }

                // The approved-location check runs before the edit-family protection check; both
                // receive the same event arguments.
                FamilyLoading_checkForApprovedLocation(document, setting, e, familyCategory, tempFamilyVersion);

                FamilyLoading_checkForEditFamilyProtection(document, setting, commandInterventionType, e, isAdminMonitoringAll);

                return;
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: { ex.AllDetails()}", () => ot);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                if (LicenseInfo_IsAuthorized)
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(ControlledApplication_FamilyLoadingIntoDocument)}", () => ot);
            }
        }

        /// <summary>
        /// Resolves the family's category id, first from an open family document whose title
        /// matches the name case-insensitively, then from the family file's part atom. Every
        /// failure is swallowed and yields null.
        /// </summary>
        private Nullable<Int64> CreateXmlFileAndGetCategory(String fullFamilyPath, String familyName, Autodesk.Revit.DB.Document document)
        {
            Nullable<Int64> familyCategory = null;
            try
            {
                // first check if the family is already open
                try
                {
                    // Exceptions in this lookup are ignored so the file-based route still runs.
                    Autodesk.Revit.DB.Document currFamDoc = document.Application.Documents.Cast<Autodesk.Revit.DB.Document>().FirstOrDefault(x => x.IsValidObject && String.Equals(x.Title, familyName, StringComparison.OrdinalIgnoreCase) && x.IsFamilyDocument);

                    if (currFamDoc?.OwnerFamily?.FamilyCategoryId != null && currFamDoc.OwnerFamily.FamilyCategoryId != ElementId.InvalidElementId)
                        return currFamDoc.OwnerFamily.FamilyCategoryId.GetIdValue();
                }
                catch { }

                if (!String.IsNullOrEmpty(fullFamilyPath))
                {
                    // The temp XML is named after the family, and any existing file is deleted
                    // first so stale content is never read if extraction writes nothing.
                    String xmlOfFamily = Path.Combine(Path.GetTempPath(), familyName + ".xml");

                    if (File.Exists(xmlOfFamily))
                        File.Delete(xmlOfFamily);

                    revitApplication.ExtractPartAtomFromFamilyFile(fullFamilyPath, xmlOfFamily);

                    String xmlString = String.Empty;
                    if (File.Exists(xmlOfFamily))
                        xmlString = File.ReadAllText(xmlOfFamily);

                    if (!String.IsNullOrEmpty(xmlString))
                    {
                        String familyCategroyValue = GetCategoryValue(xmlString);

                        // The category is looked up by the name read from the XML. An unknown name
                        // leads to an exception that the outer catch turns into a null result.
                        Category familyCategroy = document.Settings.Categories.get_Item(familyCategroyValue);

                        familyCategory = familyCategroy.Id.GetIdValue();
                    }

                    // Cleanup of the temp file; it is skipped if an earlier step threw.
                    if (File.Exists(xmlOfFamily))
                        File.Delete(xmlOfFamily);
                }
            }
            catch { }

            return familyCategory;
        }


        /// <summary>
        /// Parses Atom XML and returns the term text of the first root-level category element whose
        /// scheme child equals the grouping scheme. For example, a category with term "Doors" and
        /// that scheme yields "Doors". The result is null when no such element exists, and
        /// malformed XML throws.
        /// </summary>
        public static String GetCategoryValue(String xml)
        {
            XNamespace ns = "http://www.w3.org/2005/Atom";
            var doc = XDocument.Parse(xml);

            return doc.Root?.Elements(ns + "category")
                      .FirstOrDefault(e => (string)e.Element(ns + "scheme") == "adsk:revit:grouping")
                      ?.Element(ns + "term")?.Value;
        }
    }
}
