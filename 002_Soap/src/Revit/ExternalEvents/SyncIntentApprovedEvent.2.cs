/*
 * External event handler that Revit runs in API context to act on a sync intent the user
 * pre-approved. Callers fill the shared static Options (document, intent, calling tracker) before
 * raising the event, and Execute does nothing unless that document is still valid. When the intent
 * matches the project's current intent and its pre-approval still holds, the handler records an
 * approval, starts PreApprovalAcceptedAsync2 in the background and hides the wait indicator. It
 * then either shows the sync-and-modify dialog or, on the Sync Now path, starts
 * synchronize-with-central directly. Otherwise it calls SyncSooner. Last, it rebinds the sync
 * commands for a cloud model whose sync commands are unbound.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.SyncTrafficManager;
using Soap.SyncTrafficManager.Managers;
using Soap.Utils;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Soap.Revit.ExternalEvents
{
    class SyncIntentApprovedEvent : IExternalEventHandler
    {
        /// <summary>
        /// Options is created lazily on first access and shared by every handler instance, and its
        /// values stay until a caller overwrites them.
        /// </summary>
        private static SyncIntentApprovedEventOptions _options;
        public static SyncIntentApprovedEventOptions Options
        {
            get { return _options ?? (_options = new SyncIntentApprovedEventOptions()); }
        }

        /// <summary>
        /// These are the inputs for one run: the document to act on, the intent the user
        /// pre-approved, and the caller's tracker, which is used here only for its Guid in the log.
        /// </summary>
        public class SyncIntentApprovedEventOptions
        {
            public Document Document { get; set; }
            public SyncIntent PreApprovedSyncIntent { get; set; }
            public OperationTracker CallingOT { get; set; }
        }

        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            // When the license is not authorized the method returns before the try, so neither the
            // entry nor the exit diagnostics are written.
            if (!SoapApplication.LicenseInfo_IsAuthorized) { DiagnosticLogging.Instance.LogLicenseNotAuthorized( "SyncIntentApprovedEvent.Execute()", ot); return; }

            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - SyncIntentApprovedEvent.Execute()", () => ot);

                // Null Options fields or an invalid document skip all the work below, apart from
                // the entry and exit logs.
                if (Options?.Document?.IsValidObject == true)
                {
                    // The flag is cleared on every run that has a valid document, whether or not
                    // an intent is present.
                    Global.IS_CHANGE_NOT_SAVED_DIALOG_APPEAR = false;
                    ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", "Entering SyncIntentApprovedEvent Execute, calling OT : " + Options?.CallingOT?.Guid);
                    SyncIntent intent = Options.PreApprovedSyncIntent;

                    if (intent != null)
                    {
                        var projectSyncManager = ClientSyncManager.Instance.GetProjectSyncManager(intent.ProjectGuid);

                        // Three conditions must hold: the manager has a current intent, that
                        // intent's Id equals this one's by ordinal string comparison, and the
                        // pre-approval is still valid. For example, current Id "a1" with intent Id
                        // "a1" and a valid pre-approval takes this branch, while intent Id "b2"
                        // goes to SyncSooner.
                        if (projectSyncManager?.CurrentSyncIntent != null && string.Equals(projectSyncManager?.CurrentSyncIntent.Id, intent.Id) && intent.IsPreApprovalValid())
                        {
                            try
                            {
                                ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", $"SyncIntentApprovedEvent : CurrentSyncIntent : {projectSyncManager?.CurrentSyncIntent.Id},  intent id : {intent.Id}, IsPreApprovalValid : True");
                                // The current intent is marked as signed in before the approval is
                                // recorded.
                                projectSyncManager.CurrentSyncIntent.IsUserSignedOut = false;
                                // Timeout rescheduling for this project is cancelled now that the
                                // pre-approval has been accepted.
                                ClientSyncManager.Instance.CancelReschedulingOnPreApprovalTimeout(intent.ProjectGuid);
                                var settings = ClientSyncManager.Instance.GetProjectSyncManagementSettings(intent.ProjectGuid);
                                // The approval timeout comes from the project settings and falls
                                // back to 120000 ms, which is two minutes, when ApprovalTimeoutMs
                                // is null.
                                SyncIntentApproval approval = SyncIntentApproval.Create(intent.Id, settings.ApprovalTimeoutMs ?? 120000);
                                intent.SetApproval(approval);
                                // This task is not awaited, so Execute carries on at once and the
                                // task's failures never reach the catch blocks here.
                                Task.Run(() => Mapping.MelreNixAppHelper.Instance.PreApprovalAcceptedAsync2(intent.ProjectGuid, approval));
                                // Reminder is the default, and only IsUserInitiated equal to true
                                // switches it to QueueUpdate, while null or false keep Reminder;
                                // the mode is passed to the dialog's view model.
                                var syncInterventionMode = SyncInterventionMode.Reminder;

                                if (Options.PreApprovedSyncIntent.IsUserInitiated != null && Options.PreApprovedSyncIntent.IsUserInitiated == true)
                                {
                                    syncInterventionMode = SyncInterventionMode.QueueUpdate;
                                }

                                ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", $"SyncIntentApprovedEvent : syncInterventionMode : {syncInterventionMode}");
                                ClientSyncManager.Instance.HideApprovalWaitIndicator(ot.Forward(), intent.ProjectGuid);

                                // This flag chooses the branch below, and the finally block resets
                                // it whichever branch runs or throws.
                                var isFromSyncNowCommand = projectSyncManager?.GetIsFromSyncNowCommand() ?? false;
                                ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", $"SyncIntentApprovedEvent : isFromSyncNowCommand : {isFromSyncNowCommand}");

                                if (!isFromSyncNowCommand)
                                {
                                    try
                                    {
                                        // The time when the next pending users are expected may be
                                        // null, and it is handed to the view model.
                                        DateTime? pendingUsers = projectSyncManager.ProjectSyncState.GetNextPendingUsersWhenUTC(intent.Id);
                                        var viewModel = SyncAndModifySettingsViewModel.Create(Options.Document, app, Options.PreApprovedSyncIntent.ProjectGuid, syncInterventionMode, Options.PreApprovedSyncIntent, ot.Forward(), pendingUsers);
                                        // The view model decides whether the close button is
                                        // hidden, so it must exist before the window is built.
                                        var modifyPreferences = new SyncAndModifySettingsView(viewModel.HideCloseButton);
                                        viewModel.AssociatedWindow = modifyPreferences;
                                        modifyPreferences.DataContext = viewModel;
                                        // This call is modal, so Execute blocks here until the
                                        // user closes the dialog.
                                        modifyPreferences.ShowDialog();
                                    }
                                    catch (System.Exception ex)
                                    {
                                        // A failure in the dialog is mailed through the sync
                                        // manager and logged, and the rest of Execute still runs.
                                        string exceptionDetails = ex.AllDetails();
                                        ClientSyncManager.Instance.SentMailForErrorOnSyncButtonClick(intent.ProjectGuid, exceptionDetails);
                                        ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", "SyncIntentApprovedEvent : Exception: " + exceptionDetails);
                                    }
                                }
                                else if (projectSyncManager != null)
                                {
                                    ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", "SyncIntentApprovedEvent Execute> From Sync Now command");
                                    // The options view model is built with null arguments, and
                                    // only the synchronize-with-central options it produces are
                                    // used.
                                    var syncWithCentralOptionsViewModel = new SynchronizeWithCentralOptionsViewModel(null, null);

                                    if (syncWithCentralOptionsViewModel != null)
                                    {
                                        var syncWithCentralOptions = syncWithCentralOptionsViewModel.GetSynchronizeWithCentralOptions();

                                        if (syncWithCentralOptions != null)
                                        {
                                            // The call time is stamped from the adjusted clock
                                            // before the sync starts, so it records when the start
                                            // was requested.
                                            projectSyncManager.StartSyncWithCentralCalledDateTime = LocalClock.Instance.GetAdjustedUtcNow();
                                            projectSyncManager.StartSyncWithCentral(syncWithCentralOptions);
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // This runs on every exit from the approval branch, including
                                // exceptions, so a later event will not see a Sync Now flag left
                                // over from this run.
                                projectSyncManager?.ResetIsFromSyncNowCommand(false);
                            }
                        }
                        else
                        {
                            // This branch is reached when the intent does not match the current
                            // one or its pre-approval is no longer valid; in that case any current
                            // intent is still marked as signed in.
                            if (projectSyncManager.CurrentSyncIntent != null)
                            {
                                projectSyncManager.CurrentSyncIntent.IsUserSignedOut = false;
                            }

                            ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", "SyncIntentApprovedEvent : calling SyncSooner");

                            // The flag is true only when a pre-approval exists and its
                            // TimeToLiveUtc is earlier than the adjusted now, which means it has
                            // expired. A time-to-live five minutes in the past gives true, one
                            // five minutes ahead gives false, and no pre-approval gives false.
                            bool result =
                                intent?.SyncIntentPreApproval != null
                                && intent.SyncIntentPreApproval.TimeToLiveUtc.Value < LocalClock.Instance.GetAdjustedUtcNow();

                            // SyncSooner receives this expired flag together with the intent.
                            ClientSyncManager.Instance.SyncSooner(intent.ProjectGuid, intent, result);
                        }
                    }

                    // This check runs whether or not an intent was present. When the model is in
                    // the cloud, a user is logged in and the sync commands are unbound, the sync
                    // command bindings are restored for this document.
                    if (Options.Document != null && Options.Document.IsValidObject && Options.Document.IsModelInCloud && !string.IsNullOrEmpty(Options.Document.Application.LoginUserId) && GuardianCommandIntervention.Instance.IsSyncCommandUnbound())//check for user signed OUT AND document fetched again
                    {
                        ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", "User signout case: calling ResetSyncCommandsBinding");
                        GuardianCommandIntervention.Instance.ResetSyncCommandsBinding(Options.Document);
                    }

                    ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", "Exiting SyncIntentApprovedEvent Execute");
                }
            }
            catch (Exception ex)
            {
                // Errors go only to the sync manager's log, not to the user or the diagnostic log,
                // and the finally block still writes the exit line.
                ClientSyncManager.Instance.AddLog(ot, "SyncIntentApprovedEvent", "SyncIntentApprovedEvent : Error : " + ex.AllDetails());
                return;
            }
            finally
            {
                // The license is checked again here, so the exit line is logged only if the
                // license is still authorized.
                if (SoapApplication.LicenseInfo_IsAuthorized) { DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - SyncIntentApprovedEvent.Execute()", () => ot); }
            }
        }

        /// <summary>
        /// This is the name Revit uses for this external event.
        /// </summary>
        public string GetName()
        {
            return "Sync Intent Approved";
        }
    }
}
