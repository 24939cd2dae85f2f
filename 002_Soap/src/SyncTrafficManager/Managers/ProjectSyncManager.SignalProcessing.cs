/*
 * Reconciles this project's sync intents and operations with the sync traffic server, either from
 * a full state snapshot (ingestSyncIntent) or from single SignalR messages (processSignal). The
 * snapshot path compares local and server intents by Id, hands each group to its own processor,
 * and registers this client's intent again when the server result no longer holds it. The signal
 * path drops messages for other projects, lets a preprocessing step veto the message, and then
 * updates CurrentSyncIntent, ProjectSyncState and lastIncomingSyncIntent according to the first
 * change keyword it finds. Changes to ProjectSyncState collections are run through the UI
 * dispatcher.
 */
using Newtonsoft.Json;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using MelreNix;
using MelreNix.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;

namespace Soap.SyncTrafficManager.Managers
{
    public partial class ProjectSyncManager : NotifyPropertyBase, IDisposable
	{
		

        /// <summary>
        /// Merges a server snapshot into local state: it splits intents into four Id-based groups,
        /// logs them, passes each group to its handler, settles the current intent against the
        /// server copy, and registers a new intent when the server result has none matching the
        /// current one.
        /// </summary>
        private async Task ingestSyncIntent(OperationTracker ot ,ProjectSyncStateSnapshot result)
        {
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "Entering block - ingestSyncIntent");

            // Comparison is by Id only; if result.SyncIntents is null every local intent counts
            // as not in server, and like the following lines this one guards result as
            // well.
            List<SyncIntent> intentsNotInServer = this.ProjectSyncState?.AllSyncIntents?.Where(x => result?.SyncIntents?.Any(y => string.Equals(x.Id, y.Id)) != true).ToList();
            // Server intents whose Id has no local counterpart; further down only the ones
            // belonging to other users are registered.
            List<SyncIntent> intentsNotInLocal = result?.SyncIntents?.Where(x => this.ProjectSyncState?.AllSyncIntents?.Any(y => string.Equals(x.Id, y.Id)) != true).ToList();
            // ToList takes a snapshot here, so an intent that is registered and appended to
            // result.SyncIntents further down is not in this list and never reaches
            // processIntentAdded at the end.
            List<SyncIntent> myIntentsInServerResult = result?.SyncIntents?.Where(x => x.IsMyUserId).ToList();
            // Server copies of intents known on both sides, so later steps read the server's
            // version of each shared intent.
            List<SyncIntent> intentsInBoth = result?.SyncIntents?.Where(x => this.ProjectSyncState?.AllSyncIntents?.Any(y => string.Equals(x.Id, y.Id)) == true).ToList();

            // Read at entry, so the re-registration below uses the schedule and user-initiated
            // flag the current intent had before any handler in this method ran.
            var whenUtc = this.CurrentSyncIntent?.WhenUtc;
            var isUserInitiated = this.CurrentSyncIntent?.IsUserInitiated;

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "ingestSyncIntent() - lists & other objects ______");

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "intentsNotInServer");
            intentsNotInServer?.ForEach(x => { x?.Emit(); });
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "intentsNotInLocal");
            intentsNotInLocal?.ForEach(x => { x?.Emit(); });
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "intentsInBoth");
            intentsInBoth?.ForEach(x => { x.Emit(); });
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "myIntentsInServerResult");
            myIntentsInServerResult?.ForEach(x => { x?.Emit(); });

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "CurrentSyncIntent:");
            this.CurrentSyncIntent?.Emit();

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "CurrentSyncOperation:");
            this.CurrentSyncOperation?.Emit();

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "ingestSyncIntent() - lists & other objects over______");

            // Local intents the server does not report go through processAddsOnly before any
            // server-only or shared intents are handled.
            intentsNotInServer?.ForEach(processAddsOnly);

            // Stays false unless the server result contains the current intent; it decides whether
            // a fresh intent is registered below.
            bool foundMyAdd = false;

            // Process other's position signals
            intentsNotInLocal?.Where(x => x.IsOthers).ToList().ForEach(x => registerReceivedWithStatus(ot, x, false));

            // Process my position signals
            intentsInBoth?.Where(x => x.IsMyUserId).ToList()?.ForEach(processMyProjectPositionSignal);

            // Process CurrentProjectPosition of this client
            if (this.CurrentSyncIntent != null)
            {
                // The server's copy of the current intent, if the snapshot still has it.
                var myIntentResult = intentsInBoth?.FirstOrDefault(x => this.DoesMatchCurrentById(x));
                if (myIntentResult != null)
                {
                    ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "simulating signalr with CurrentIntent 1");
                    foundMyAdd = true;

                    // Keeps whichever copy isIntentWithAdvancedStatusThanCurrent judges further
                    // along, so a snapshot cannot move the current intent back to an earlier
                    // status than the one already held locally.
                    var winner = isIntentWithAdvancedStatusThanCurrent(this.CurrentSyncIntent , myIntentResult) ? myIntentResult : this.CurrentSyncIntent;
                    this.processCurrentQueryIntentResult(winner);
                }
            }

            // CALL REGISTER ANYWAY IF THE INTENT IS NOT IN THE RESULT
            if (!foundMyAdd && (this.SyncManagementSettings?.EnableSyncReminderSettings ?? false))
            {
                // The pending intent call is cancelled before a new intent is registered, so the
                // two do not overlap.
                this.cancelIntentSYNCCALL(ot.Forward());

                TimeSpan remaining = TimeSpan.Zero;

                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"myOldSyncIntentWhenUtc: {whenUtc}");

                // With an old schedule, the new intent keeps it: if WhenUtc is 10:05 and the
                // adjusted clock reads 10:00, remaining is 5 minutes; a WhenUtc already in the
                // past gives a negative TimeSpan.
                if (whenUtc != null)
                {
                    remaining = whenUtc.Value - Soap.Utils.LocalClock.Instance.GetAdjustedUtcNow();
                }
                else
                {
                    // With no earlier schedule, the delay comes from the reminder interval, and
                    // the settings are loaded first if none are set yet.
                    if (this.CurrentSyncReminderSettings == null)
                    {
                        SetCurrentSyncReminderSetting(GetCurrentSyncReminderSettings(), true);
                    }

                    remaining = GetSyncReminderInterval(CurrentSyncReminderSettings.Interval.Value);
                }

                // this is the place where we create a new session - cannot be event based because SignalR server might not have our session at this point due to local token changes
                var newIntentResult = await registerIntent(ot.Forward(), remaining, isUserInitiated ?? false, false).ConfigureAwait(false);

                // insert the add , my project session in memory just like the API would if we asked him after
                if (newIntentResult != null && result != null)
                {
                    // The registered intent is added to the caller's result so it sees the same
                    // list the API would return; a null list is created first.
                    if (result.SyncIntents == null)
                    {
                        result.SyncIntents = new List<SyncIntent>();
                    }
                    result.SyncIntents.Add(newIntentResult);
                }
            }

            // Runs last, after the current intent has been settled or registered again.
            myIntentsInServerResult?.ForEach(processIntentAdded);

            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "Exiting block - ingestSyncIntent");
        }

        #region SIGNALR Events and Handlers

		/// <summary>
		/// Handles one SignalR message for this project: it vetoes or classifies the signal, syncs
		/// position data, removes ended entries, applies the branch picked by the Changed keyword,
		/// and then notifies health check, listeners and queue state.
		/// </summary>
		private async Task processSignal(OperationTracker _ot, SyncTrafficSignalRMessage message)
		{
			// Messages for any other project are ignored entirely, with no logging.
			if (ProjectGuidShortened == message.ProjectGuidShortened)
			{
				// A true return stops all further handling; the out values mark whether the signal
				// is this client's own and whether it is delegated to sync checkout.
				var cancelIntentProcessing = handleSignalPreprocessingCancelIntentServerSignal(_ot.Forward() ,message, out var isDelegatingToSyncCheckout, out var isMySignal, out bool isMyOperation);

				if(cancelIntentProcessing)
				{
					return;
				}

				// A delegated signal counts as a simulation; it changes the log label and is
				// passed on to the pre-approval and snooze handlers.
				var isSimulation = isDelegatingToSyncCheckout;

				string isMySignalText = isMySignal ? (isSimulation ? "Simulation" : "Yours") : "Others'";
				ClientSyncManager.Instance.AddLog(_ot, "Signal:", $"{isMySignalText} ProjectGuidShortened:{ProjectGuidShortened ?? ""} [{message.Server?.ClientId ?? ""}]: CommandId: {message.CommandId}|{message.CommandIdEnum}: Changed: {JsonConvert.SerializeObject(message.Changed)}: Server?Id:{message.Server?.ClientId ?? "" }: Server?AppName:{message.Server?.AppName}");

                // Runs before any branch reads message.SyncIntent or message.SyncOperation, so the
                // later lookups see their intent Ids filled in.
                GlobalCancelIntentCollection.FillInSyncIntentGuidIfNeeded(_ot, message.SyncIntent, message.SyncOperation, this, isMySignal);

                if (message.SyncIntent != null && ProjectSyncState != null )
                {
                    // Only this client's own signal for the current intent moves its position and
                    // restarts the position timer's state; the timer is stopped and stamped with
                    // DateTime.UtcNow, not the adjusted clock.
                    if( isMySignal && CurrentSyncIntent != null && DoesMatchCurrentById(message.SyncIntent))
                    {
                        CurrentSyncIntent.LastProjectPosition = message.SyncIntent.Position;
                        var lastPos_Timer = CurrentSyncIntent.PositionTimer;
                        if (lastPos_Timer != null)
                        {
                            lastPos_Timer.SoapWasHere = true;
                            lastPos_Timer.StopProperly();
                            lastPos_Timer.Position = message.SyncIntent.Position;
                            lastPos_Timer.WhenUtc = DateTime.UtcNow;
                        }
                    }
                }

                // Ended entries are removed before the branches run, regardless of which keyword
                // the message carries.
                removeEntryIfInNonSuccessfulEndState(ClientSyncManager.Instance.CreateDefaultOperationTracker(), message);

                // The branches are checked in order and only the first keyword found runs,
                // case-insensitively; every branch first refreshes the reminder settings from the
                // message.
                if (message.Changed.Contains("threshold", StringComparison.OrdinalIgnoreCase))
				{
					// if threshold
					updateSyncReminderSettings(_ot.Forward(), message.SyncManagementSettings, true);
				}
				else if (message.Changed.Contains("intent", StringComparison.OrdinalIgnoreCase))
				{
					// if intent?
					updateSyncReminderSettings(_ot.Forward(), message.SyncManagementSettings, true);
					
					// Approval handling needs both a current intent and approval data, but it does
					// not check that the signal is this client's or matches the current intent.
					if (message.SyncIntent != null)
					{
						if (CurrentSyncIntent != null)
						{
                            if (message.SyncIntent?.SyncIntentApproval != null)
                            {
                                handleIntentApproved(_ot.Forward(), message, isMySignal);
                            }
						}

						// A pre-approval signal is kept as lastIncomingSyncIntent whoever sent it;
						// the save or publish branch later queues that same object for saving.
						if (message.SyncIntent.StatusEnum == SyncIntentStatus.PreApproval)
						{
                            this.lastIncomingSyncIntent = message.SyncIntent;

                            if (CurrentSyncIntent != null)
                            {
                                if (message.SyncIntent?.SyncIntentPreApproval != null)
                                {
                                    handleIntentPreApproved(_ot.Forward(), message, isMySignal, isSimulation);
                                }
                            }
						}

						// For this client's own signal on the current intent, a queued or
						// approved-and-awaiting status is copied over and the snooze is delayed.
						if (message.SyncIntent.StatusEnum == SyncIntentStatus.InQueue || message.SyncIntent.StatusEnum == SyncIntentStatus.ApprovedAndAwaiting)
						{
							if (isMySignal && CurrentSyncIntent != null && DoesMatchCurrentById(message.SyncIntent))
							{
                                
								CurrentSyncIntent.Status = message.SyncIntent.Status;
								CurrentSyncIntent.RefreshStatusProperties();
                                                               
                                DelaySnoozeOnSuspend(_ot.Forward(), isSimulation);
							}
						}

						if (message.SyncIntent != null)
						{
							bool shouldCancelIntentInServer = false;
							// For this client's signals, the server copy is the source for the
							// flags and status of CurrentSyncIntent, and an intent that cannot be
							// tied to it is cancelled on the server.
							if (isMySignal)
							{
								// Copy over the isUserInitiated status
								// i. it can change when a sync point is reached automatically triggered
								// ii. when !isUserInitiated snooze is started if enabled.
								// iii. the problem is the boolean CurrentProjectPosition.IsUserInitiated doesnt get updated using the server SyncIntent instance because it belongs to a different notification of intent (it is created with every api call that is not current threshold or intent query)
								// iv. so we need to update that property on this client using the server SyncIntent instance, which is signaled through SignalRR

								// v. the same goes for the statuses, also updated when a new SyncIntent instance arrives from a signal

								if (this.CurrentSyncIntent != null)
								{
                                    // Once a valid pre-approval is held, the incoming status is
                                    // not copied, so the local pre-approved status is not
                                    // overwritten.
                                    var shouldSkipStatusUpdate = this.CurrentSyncIntent?.IsPreApprovalValid() ?? false; // if we have already received pre approval, the intent status update in sync traffic signalr server should get [updated]

                                    // These copies run before the Id check below, so a signal for
                                    // another of this user's intents also writes into
                                    // CurrentSyncIntent before that intent is cancelled.
                                    this.CurrentSyncIntent.IsUserInitiated = message.SyncIntent.IsUserInitiated;
                                    if(!shouldSkipStatusUpdate)
                                    {
									    this.CurrentSyncIntent.Status = message.SyncIntent.Status;
                                    }
                                    this.CurrentSyncIntent.IsInBlockingState = message.SyncIntent.IsInBlockingState;

                                    this.CurrentSyncIntent.RefreshProperty(nameof(SyncIntent.Status));
                                    this.CurrentSyncIntent.RefreshProperty(nameof(SyncIntent.StatusText));

                                    if (DoesMatchCurrentById(message.SyncIntent))
                                    {
                                        // A reschedule needs both times to be set: it clears the
                                        // pre-approval flag and restarts the nudge timer for the
                                        // new WhenUtc.
                                        if (this.CurrentSyncIntent.WhenUtc != null && message.SyncIntent.WhenUtc != null)
                                        {
                                            ClientSyncManager.Instance.AddLog(_ot, ProjectGuidShortened ?? "", $"Intent Rescheduled: from {this.CurrentSyncIntent.WhenUtc.Value.ToLocalTime()} to {message.SyncIntent.WhenUtc.Value.ToLocalTime()}");
                                            this.CurrentSyncIntent.WhenUtc = message.SyncIntent.WhenUtc;
                                            this.CurrentSyncIntent.HasReceivedPreApproval = false;
                                            this.DisposeAndStartNudgeIntentTimer(_ot.Forward(), this.CurrentSyncIntent.WhenUtc, this.CurrentSyncIntent);
                                        }
									    
                                    } 
									else
									{
										ClientSyncManager.Instance.AddLog(_ot, ProjectGuidShortened ?? "", "Cancel SyncIntent because not matched with current");
										shouldCancelIntentInServer = true;
									}
								}
								else
								{
									ClientSyncManager.Instance.AddLog(_ot, ProjectGuidShortened ?? "", "Cancel SyncIntent because CurrentSyncIntent is null");
									shouldCancelIntentInServer = true;
								}

								if (shouldCancelIntentInServer)
								{
									// Runs synchronously, so the signal handler waits here until
									// CancelSyncIntent completes.
									CancelSyncIntent(_ot.Forward(), message.SyncIntent).ConfigureAwait(false).GetAwaiter().GetResult();
								}
							}
							else
							{
								// For other users' signals, the matching local intent is updated
								// in place; an intent that is not known locally is left unchanged.
								var matchingProjectSession = this.ProjectSyncState.AllSyncIntents?.FirstOrDefault(x => string.Equals(x.Id, message.SyncIntent.Id));


								if(matchingProjectSession != null)
								{
									matchingProjectSession.IsUserInitiated = message.SyncIntent.IsUserInitiated;
									matchingProjectSession.Status = message.SyncIntent.Status;
									matchingProjectSession.IsInBlockingState = message.SyncIntent.IsInBlockingState;

									matchingProjectSession.RefreshProperty(nameof(SyncIntent.Status));
									matchingProjectSession.RefreshProperty(nameof(SyncIntent.StatusText));
                                    matchingProjectSession.RefreshProperty(nameof(SyncIntent.IsInBlockingState));

                                    if ( matchingProjectSession.WhenUtc != null && message.SyncIntent.WhenUtc != null)
					                {
                                        ClientSyncManager.Instance.AddLog(_ot, ProjectGuidShortened ?? "", $"{isMySignalText} Intent Rescheduled: from {matchingProjectSession.WhenUtc.Value.ToLocalTime()} to {message.SyncIntent.WhenUtc.Value.ToLocalTime()}");
                                    }
                                    // WhenUtc is copied even when the message carries null; only
                                    // the log line needs both values.
                                    matchingProjectSession.WhenUtc = message.SyncIntent.WhenUtc;
						            matchingProjectSession.HasReceivedPreApproval = false;
								}
								
							}
						}
					}
				}
				else if (message.Changed.Contains("operation", StringComparison.OrdinalIgnoreCase))
				{
					// if operation?
					updateSyncReminderSettings(_ot.Forward(), message.SyncManagementSettings, true);
                    
                    var so = message.SyncOperation;
					if (so != null)
					{
						// This client's own operation matching the current entry is linked to the
						// current intent only when its SyncIntentGuid equals that intent's Id.
						if (isMySignal && DoesMatchCurrentById(so))
						{
							var syncOp = this.ProjectSyncState.getSyncOperationById(so.Id);

							if (this.CurrentSyncIntent != null &&
								!string.IsNullOrWhiteSpace(so.SyncIntentGuid) &&
								string.Equals(so.SyncIntentGuid, this.CurrentSyncIntent.Id))
							{
								this.CurrentSyncIntent.RelatedSyncOperation = syncOp;
								ClientSyncManager.Instance.AddLog(_ot, ProjectGuidShortened ?? "", $"{isMySignalText} Setting RelatedSyncOperation of intent {this.CurrentSyncIntent.Id ?? '-'.ToString()}, {so.SyncActivity?.Username}");
								this.CurrentSyncIntent.RefreshProperty(nameof(SyncIntent.RelatedSyncOperation));
							}

							
						}
						else
						{
                            // Links an intent to the operation already held in AllSyncOperations;
                            // this lookup runs before AddOrUpdateSyncOperation, so on the first
                            // signal for a new operation the operation is not yet there and no
                            // link is made.
                            if (this.ProjectSyncState.AllSyncIntents != null && 
                                !string.IsNullOrWhiteSpace(so.SyncIntentGuid))
                            {
                                var matchingIntent = this.ProjectSyncState.AllSyncIntents.FirstOrDefault(x => string.Equals(x.Id, so.SyncIntentGuid));
                                
                                if(matchingIntent != null)
                                {
                                    var syncOp = this.ProjectSyncState.AllSyncOperations.FirstOrDefault(x => string.Equals(x.Id, so.Id));

								    if(syncOp != null)
								    {
									    matchingIntent.RelatedSyncOperation = syncOp;
									    ClientSyncManager.Instance.AddLog(_ot, ProjectGuidShortened ?? "", $"{isMySignalText} Setting RelatedSyncOperation of intent {matchingIntent.Id ?? '-'.ToString()}, {so.SyncActivity?.Username}");
								    }
							    }
                            }
	                    
                            // Only other users' operations are added to the state; this client's
                            // own operations that do not match the current entry reach only the
                            // linking step above.
                            if (!isMySignal)
							{
								UIUtils.UIDispatcher.Invoke(() =>
								{
                                    this.ProjectSyncState.AddOrUpdateSyncOperation(_ot,so);
									ClientSyncManager.Instance.AddLog(_ot, ProjectGuidShortened ?? "", $"Added SyncOperation: {so.Id}, {so.SyncActivity?.Username}");
								});
							}
						}
					}
				
				}
				else if (message.Changed.Contains("save", StringComparison.OrdinalIgnoreCase) || message.Changed.Contains("publish", StringComparison.OrdinalIgnoreCase))
				{
					updateSyncReminderSettings(_ot.Forward(), message.SyncManagementSettings, true);
                    
                    // Does nothing unless a pre-approval signal has been seen since
                    // lastIncomingSyncIntent was last set.
                    if (this.lastIncomingSyncIntent != null) // it is CHECKED OUT: either from my own signal, another client's signal or an HC sync point >> also what if intent != going_to_checkout it is impossible to reach this event directly otherwise
					{
						this.lastIncomingSyncIntent.Modelconst = "localSave";
						UC_TimeGridView.QueueProjectSessionToSaveToBackend(_ot.Forward(), this.lastIncomingSyncIntent);
					}
				}
				else if (message.Changed.Contains("start", StringComparison.OrdinalIgnoreCase))
				{
					updateSyncReminderSettings(_ot.Forward(), message.SyncManagementSettings, true);
				}

				// This client's own signals, simulations included, go to health-check processing;
				// only other users' signals raise OthersSignalOrSimulation.
				if (isMySignal)
				{
					processHealthCheckSignal(message, ClientSyncManager.Instance.CreateDefaultOperationTracker());
				}
                else
                {
                    this.OthersSignalOrSimulation?.Invoke(this, message);
                }

                // Queue state and the traffic-changed notification run after every accepted
                // signal, whatever branch was taken.
                processUpdateRemainingSyncQueueState(ClientSyncManager.Instance.CreateDefaultOperationTracker(), message);

                publishSyncTrafficChanged();

                ClientSyncManager.Instance.AddLog(_ot, "Signal:", $"START:ProjectGuidShortened:{ProjectGuidShortened ?? ""} [{message.Server?.ClientId ?? ""}]:CommandId:{message.CommandId}|{message.CommandIdEnum}:Changed:{JsonConvert.SerializeObject(message.Changed)}:Server?Id:{message.Server?.ClientId ?? "" }:Server?AppName:{message.Server?.AppName}");
            }
		}

        /// <summary>
        /// Removes from ProjectSyncState an intent the message reports as completed and an
        /// operation it reports as failed, cancelled or killed; the lookup is by Id, and a missing
        /// match is only logged.
        /// </summary>
        private void removeEntryIfInNonSuccessfulEndState(OperationTracker ot, SyncTrafficSignalRMessage message)
        {
            if (message.SyncIntent != null)
            {
                var intentEndStatus = message.SyncIntent.StatusEnum;

                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"removeEntryIfInNonSuccessfulEndState(), Intent Status: {intentEndStatus}");

                // The test is IsInCompletedState, so any completed intent is removed, not only
                // failed ones.
                if (message.SyncIntent.IsInCompletedState)
                {
                    var matchingIntent = this.ProjectSyncState.AllSyncIntents.FirstOrDefault(x => string.Equals(x.Id, message.SyncIntent.Id));

                    if (matchingIntent != null)
                    {
                        ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"removeEntryIfInNonSuccessfulEndState(), Remove intent: {message.SyncIntent.Id}");
                        // Invoke blocks until the UI thread has removed the intent, so later steps
                        // in processSignal see the updated collection.
                        UIUtils.UIDispatcher.Invoke(() =>
                        {
                            this.ProjectSyncState.RemoveSyncIntent(OperationTracker.NewEntry(), matchingIntent);
                        });
                    }
                    else
                    {
                        ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"removeEntryIfInNonSuccessfulEndState(), matching intent: null");
                    }
                }
            }

            if (message.SyncOperation != null)
            {
                // Operations in any other status are left in place; only these three end states
                // lead to removal.
                if (message.SyncOperation.StatusEnum == SyncOperationStatus.Failed ||
                    message.SyncOperation.StatusEnum == SyncOperationStatus.Cancelled ||
                    message.SyncOperation.StatusEnum == SyncOperationStatus.Killed)
                {
                    var matchingOperation = this.ProjectSyncState.AllSyncOperations.FirstOrDefault(x => string.Equals(x.Id, message.SyncOperation.Id));

                    if (matchingOperation != null)
                    {
                        ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"removeEntryIfInNonSuccessfulEndState(), Remove sync operation: {message.SyncOperation.Id}");
                        UIUtils.UIDispatcher.Invoke(() =>
                        {
                            this.ProjectSyncState.RemoveSyncOperation(ot.Forward(), matchingOperation);
                        });
                    }
                    else
                    {
                        ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"removeEntryIfInNonSuccessfulEndState(), matching sync operation: null");
                    }
                }
            }
        }

        #endregion

    }
}
