/*
 * Intercepts a company-level Revit command just before it runs and decides whether to only monitor
 * it, show the Guardian intervention dialog, or skip the dialog because a snooze is in effect.
 * ShouldSnoozeCommand matches the current user's last invocation and any client override in the
 * session cache, and isSnoozeEffective turns a snooze preference plus that timestamp into a yes or
 * no. Binding_BeforeExecuted_companyLevel captures before data on the CommandMonitor singleton,
 * resolves the intervention mode from the active document's cookie, then branches by mode and
 * command code. The branches share MasterPostableCommandSetting and the CommandMonitor watch
 * state, and some defer their logging to ActOnceFreeExternalEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Autodesk.Internal.InfoCenter;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using MelreNix.Model;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using RevitSessionLocal = Soap.Revit.Applications.RevitSessionLocal;
using Soap.Revit.ExternalEvents;
using Soap.Utils;
using Soap.SessionCaching;

namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        public partial class CommandBindingIntervention
        {
            /// <summary>
            /// Returns true when the intervention should be skipped and sets overrideSource to
            /// "User", "Project Settings" or "Project Configuration" to say where the snooze came
            /// from, or to null when there is no snooze or no document. A matching client override
            /// always decides the result before the mode-based default is considered.
            /// </summary>
            public static bool ShouldSnoozeCommand(Document document, PostableCommandSettings masterPostableCommandSetting,
                out string overrideSource)
            {
                string userName = SoapApplication.LicenseInfo.UserName;
                var cmdName = masterPostableCommandSetting.CommandName;
                // The purpose code is also derived from the rule guid below, so cached records
                // keyed under either code still match the same command.
                string commandPurposeCode =
                    Soap.Utils.CommandUtils.GetGuardianCommandPurposeCode(masterPostableCommandSetting.CommandCode);
                // in this way we should be able to detect what has changed
                string ruleGuid = masterPostableCommandSetting.RuleGuid;
                string oldCmdPrpsCode = string.Empty;
                if (!string.IsNullOrEmpty(ruleGuid))
                {
                    oldCmdPrpsCode =
                        Soap.Utils.CommandUtils.GetGuardianCommandPurposeCode(
                            ruleGuid); // In case the rule code is consideres part of the code key of the log object
                }

                // A record matches when it is for this user, has either purpose code, and its rule
                // guid fits: both guids empty, the guids are equal, or the record has the
                // rule-derived code and no guid. Only records with a LastInvocation value count,
                // and the first match is used; with no match the date is null, which
                // isSnoozeEffective treats as never invoked.
                DateTime? lastUserCommandInvocationDate = SessionLightCacheSync.Instance.BasicCache
                    .UserCommandInvocations.FirstOrDefault(
                        x => string.Equals(x.Username, userName) && (string.Equals(x.CmdPrpsCode, commandPurposeCode) ||
                                                                     string.Equals(x.CmdPrpsCode, oldCmdPrpsCode)) &&
                             ((string.IsNullOrEmpty(ruleGuid) && string.IsNullOrEmpty(x.RuleGuid)) ||
                              (string.Equals(x.RuleGuid, ruleGuid)) ||
                              (string.Equals(x.CmdPrpsCode, oldCmdPrpsCode) && string.IsNullOrEmpty(x.RuleGuid))) &&
                             x.LastInvocation.HasValue)?.LastInvocation;

                // Uses the same code and rule guid matching as above but ignores the user name. If
                // UserSettings or CommandOverrides is null, the result is null and the method
                // falls through to the mode-based default.
                UserCommandOverride commandOverride = SessionLightCacheSync.Instance.BasicCache.UserSettings?.CommandOverrides?
                    .FirstOrDefault(x =>
                        (string.Equals(x.CmdPrpsCode, commandPurposeCode) ||
                         string.Equals(x.CmdPrpsCode, oldCmdPrpsCode)) &&
                        ((string.IsNullOrEmpty(ruleGuid) && string.IsNullOrEmpty(x.RuleGuid)) ||
                         (string.Equals(x.RuleGuid, ruleGuid)) ||
                         (string.Equals(x.CmdPrpsCode, oldCmdPrpsCode) && string.IsNullOrEmpty(x.RuleGuid)))); // Client override
                if (commandOverride != null)
                {
                    // A missing CmdSnoozePref is cast from 0 to the enum before being evaluated.
                    bool shouldSnoozeCommand = isSnoozeEffective((CommandSnoozeSetting)(commandOverride.CmdSnoozePref ?? 0), lastUserCommandInvocationDate);
                    if (shouldSnoozeCommand)
                        overrideSource = "User";
                    else overrideSource = null;

                    return shouldSnoozeCommand;
                }


                // For Guide or Prevent modes, the command's own override snooze setting applies.
                // Without one it defaults to Everytime, which never snoozes.
                if (Soap.Utils.SoapCommonUtils.IsInterventionModeType_GuideOrPrevent(masterPostableCommandSetting.ModeType))
                {
                    bool shouldSnoozeCommand = isSnoozeEffective(
                        masterPostableCommandSetting?.CommandOverride?.SnoozeSettingEnum ??
                        CommandSnoozeSetting.Everytime,
                        lastUserCommandInvocationDate);
                    if (shouldSnoozeCommand)
                    {
                        // The reported source depends on whether the project supplies user
                        // interaction settings. Without a document the source stays null even
                        // though the command is still snoozed.
                        if (document != null)
                        {
                            if (Soap.Utils.SoapCommonUtils.IsApplicableUserInteractionSettingsFromProject(
                                    document) == true)
                                overrideSource = "Project Settings";
                            else overrideSource = "Project Configuration";
                        }
                        else overrideSource = null;
                    }
                    else overrideSource = null;

                    return shouldSnoozeCommand;
                }
                
                // Any other mode never snoozes, so the dialog logic in the caller decides.
                overrideSource = null;
                return false;
            }


            /// <summary>
            /// Everytime always shows the dialog and Never always snoozes. Every other preference
            /// needs a recorded invocation, without which it shows the dialog.
            /// </summary>
            private static bool isSnoozeEffective(CommandSnoozeSetting snoozePreference,
                DateTime? lastUserCommandInvocationDate)
            {
                if (snoozePreference == CommandSnoozeSetting.Everytime)
                    return false;

                if (snoozePreference == CommandSnoozeSetting.Never)
                    return true;
                
                if (!lastUserCommandInvocationDate.HasValue)
                    return false;

                
                // The command is snoozed only if its last invocation was at or after the current
                // Revit session's start time. An invocation exactly at StartTime counts as inside
                // the session.
                if (snoozePreference == CommandSnoozeSetting.OncePerSession)
                {
                    if (lastUserCommandInvocationDate.Value < RevitSessionLocal.Instance.UserSession.StartTime)
                        return false;
                    else
                        return true;
                }
                else if (snoozePreference == CommandSnoozeSetting.Every3Days)
                {
                    // The elapsed time is measured against DateTime.UtcNow, so LastInvocation is
                    // compared as UTC. For example, a last invocation 2 days ago gives 2 < 3 and
                    // snoozes, while 4 days ago shows the dialog.
                    return (DateTime.UtcNow - lastUserCommandInvocationDate.Value) < TimeSpan.FromDays(3);
                }
                else if (snoozePreference == CommandSnoozeSetting.Every7Days)
                {
                    return (DateTime.UtcNow - lastUserCommandInvocationDate.Value) < TimeSpan.FromDays(7);
                }

                // Any preference value not handled above falls back to showing the dialog.
                return false;
            }



            /// <summary>
            /// Handles the command's BeforeExecuted event. Without an authorized license it only
            /// logs and returns, so nothing is captured and the command runs unchanged.
            /// </summary>
            private void Binding_BeforeExecuted_companyLevel(object sender, BeforeExecutedEventArgs e)
            {
                var ot = OperationTracker.NewEntry();
                if (!SoapApplication.LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized("Binding_BeforeExecuted()", ot);
                    return;
                }

                try
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering {nameof(Binding_BeforeExecuted_companyLevel)}", () => ot);

                    if (MasterPostableCommandSetting != null)
                    {
                        DiagnosticLogging.Instance.LogIfEnabled(() => "Command: - " + MasterPostableCommandSetting.CommandName + ", " + MasterPostableCommandSetting.CommandCode, () => ot);
                        UIApplication uiApp = sender as UIApplication;
                        // The document may be null, for example when no project is open. The steps
                        // below pass it on to calls that accept null.
                        Document activeDocument = uiApp?.ActiveUIDocument_safe()?.Document;
                        // Before data is captured ahead of any dialog, so the later completed or
                        // cancelled log can pair with it.
                        CommandMonitor.Instance.CaptureBeforeData(null, MasterPostableCommandSetting);

                        // The cookie lets the setting resolve a per-document effective mode, which
                        // can differ from the company default.
                        string dmstCookie = MappingHelper.GetSoapDocumentCookie(activeDocument);
                        InterventionModeType modeType =
                            GetInterventionMode(MasterPostableCommandSetting.GetEffectiveModeType(dmstCookie));

                        if (modeType == InterventionModeType.Monitor)
                        {
                            // For a new document from a template, the new document is not
                            // available yet. The watch is set and a deferred check is queued: if a
                            // command is still active when the queued action runs, it is logged as
                            // cancelled.
                            if (MasterPostableCommandSetting.CommandCode == "ID_FILE_NEW_CHOOSE_TEMPLATE")
                            {
                                var interventionStrategy = modeType.ToString();
                                var userComment = string.Empty;
                                var approvalNote = string.Empty;
                                var cmdActionStatus = string.Empty;
                                var cmdActionStatusTimestamp = string.Empty;
                                bool? userChoseToSendEmail = MasterPostableCommandSetting.SendEmail.GetValueOrDefault();
                                CommandMonitor.Instance.UpdateIntermediateUserEventInfo(userComment,
                                    interventionStrategy, userChoseToSendEmail, approvalNote, cmdActionStatus,
                                    cmdActionStatusTimestamp);
                                CommandMonitor.Instance.WatchFor(null, MasterPostableCommandSetting);
                                // Need to delay until the uiApp.ActiveDocumentChanged event fires for new document
                                // Might not be raised until the document is no longer in read only mode
                                ActOnceFreeExternalEvent.Options.AddAction(() =>
                                {
                                    // sometimes the document changed event is raised before we even logged anything... so we double-check, and then maybe log a cancellation
                                    if (!string.IsNullOrEmpty(CommandMonitor.Instance.GetActiveCommandsCode()))
                                        CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                                });

                                // The event is raised only when it is not already pending. An
                                // already pending raise will still run the action queued above.
                                if (!SoapApplication.ActOnceFreeExternalEvent.IsPending)
                                    SoapApplication.ActOnceFreeExternalEvent.CheckAndRaise();
                            }
                            else if (MasterPostableCommandSetting.CommandCode == "ID_ADD_IN_MANAGER")
                            {
                                // The Add-in Manager is logged as completed immediately and the
                                // watch is cleared, so nothing waits for a later completion.
                                CommandMonitor.Instance.LogCompletedCommand();

                                CommandMonitor.Instance.ResetWatch();
                            }
                            else
                            {
                                // Other monitored commands log the user event with null document
                                // and source, then wait for completion through the watch.
                                LogToUserEventAndSendEmail(null, null, modeType);
                                CommandMonitor.Instance.WatchFor(null, MasterPostableCommandSetting);
                            }
                        }
                        else // All other Intervention Mode Types = Guide / Prevent / blank string / NotDefined / etc.
                        {
                            try
                            {
                                string snoozingOverrideSource;
                                // A snooze makes the command run without the dialog; the snooze
                                // source is passed into the monitor-style log in the else branch.
                                if (!ShouldSnoozeCommand(activeDocument, out snoozingOverrideSource))
                                {
                                    var gi_Window = new GuardianInterventionView();
                                    var gi_ViewModel =
                                        GuardianInterventionViewModel.CreateForMasterPostableCommand(
                                            null, MasterPostableCommandSetting, null,
                                            MasterPostableCommandSetting.CommandCode);
                                    gi_Window.DataContext = gi_ViewModel;
                                    gi_ViewModel.AssociatedWindow = gi_Window;
                                    gi_ViewModel.IsForCompanyLevelCommand = isForCompanyLevelCommand;
                                    // ShowDialog blocks Revit until the window closes. Only an
                                    // explicit true result lets the command proceed through the
                                    // branches below.
                                    bool? dialogResult = gi_Window.ShowDialog();

                                    if (dialogResult == true)
                                    {
                                        // This mirrors the monitor branch for new-from-template,
                                        // but records the comment the user typed in the dialog.
                                        if (MasterPostableCommandSetting.CommandCode == "ID_FILE_NEW_CHOOSE_TEMPLATE")
                                        {
                                            var interventionStrategy = modeType.ToString();
                                            var userComment = gi_ViewModel.UserComment;
                                            var approvalNote = string.Empty;
                                            var cmdActionStatus = string.Empty;
                                            var cmdActionStatusTimestamp = string.Empty;
                                            bool? userChoseToSendEmail = MasterPostableCommandSetting.SendEmail.GetValueOrDefault();
                                            CommandMonitor.Instance.UpdateIntermediateUserEventInfo(userComment,
                                                interventionStrategy, userChoseToSendEmail, approvalNote,
                                                cmdActionStatus, cmdActionStatusTimestamp);
                                            CommandMonitor.Instance.WatchFor(null, MasterPostableCommandSetting);
                                            // Need to delay until the uiApp.ActiveDocumentChanged event fires for new document
                                            // Might not be raised until the document is no longer in read only mode
                                            ActOnceFreeExternalEvent.Options.AddAction(() =>
                                            {
                                                // sometimes the document changed event is raised before we even logged anything... so we double-check, and then maybe log a cancellation
                                                if (!string.IsNullOrEmpty(CommandMonitor.Instance.GetActiveCommandsCode()))
                                                    CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                                            });
                                            if (!SoapApplication.ActOnceFreeExternalEvent.IsPending)
                                                SoapApplication.ActOnceFreeExternalEvent.CheckAndRaise();
                                        }
                                        else if (MasterPostableCommandSetting.CommandCode == "ID_ADD_IN_MANAGER")
                                        {
                                            CommandMonitor.Instance.WatchFor(null, MasterPostableCommandSetting);
                                            CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(e.ActiveDocument); // NOTE: this is for a command that doesn't have a uiApp.X changed event to allow for the "late capture" -- otherwise we will never actually invoke the upload!
                                        }
                                        else
                                        {
                                            CommandMonitor.Instance.WatchFor(null, MasterPostableCommandSetting);
                                        }
                                    }
                                    else // A dialogResult of false or null (uses the Window's X button)
                                    {
                                        // The cancellation is logged whether or not Revit allows
                                        // it. The command is only actually stopped when the event
                                        // is cancellable.
                                        CommandMonitor.Instance.LogCancelledCommand(MasterPostableCommandSetting);
                                        if (e.Cancellable)
                                            e.Cancel = true;
                                    }
                                    // The admin message produced by the dialog is copied onto the
                                    // setting only when the setting has none, so an existing
                                    // message is never overwritten.
                                    if (string.IsNullOrWhiteSpace(MasterPostableCommandSetting.MessageRtf))
                                    {
                                        if (!string.IsNullOrWhiteSpace(gi_ViewModel.AdminMessageRtf))
                                        {
                                            MasterPostableCommandSetting.MessageRtf = gi_ViewModel.AdminMessageRtf;
                                        }
                                    }
                                }
                                else
                                {
                                    // A snoozed command is logged in the monitor style with the
                                    // document and the snooze source, and no dialog is shown.
                                    LogUserEventAsMonitorAndSendEmail(activeDocument, snoozingOverrideSource, modeType);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure here is logged and shown to the user, but e.Cancel is
                                // not touched, so the command still runs.
                                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create().CollectDocumentProperties(null));
                                ex.ShowGuardianExceptionDialog(null);
                            }
                        }

                        // The exit command without a completion validator has its completion
                        // logged here, with after data when a document is open, and its watch
                        // cleared.
                        if (MasterPostableCommandSetting?.CompletionValidator == null)
                        {
                            if (MasterPostableCommandSetting?.CommandCode == "ID_APP_EXIT")
                            {
                                if (activeDocument != null)
                                    CommandMonitor.Instance.CaptureAfterDataAndLogCompletedCommand(activeDocument);
                                else
                                    CommandMonitor.Instance.LogCompletedCommand();

                                CommandMonitor.Instance.ResetWatch();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors outside the dialog block are only recorded when diagnostic logging is
                    // enabled, and are never rethrown to Revit.
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}",
                        () =>ot);
                }
                finally
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting {nameof(Binding_BeforeExecuted_companyLevel)}",
                        () => ot);

                }
            }
        }
    }
}
