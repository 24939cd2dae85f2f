/*
 * Refreshes a project's local sync state from the server and then decides whether to resend or
 * fetch a sync intent. It sends a heartbeat and logs the current state, then fetches the server
 * snapshot, retrying only after HTTP 429 responses and rethrowing every other error. It then loads
 * the project config, and the project settings when the project has an override, and copies the
 * admin counts onto properties on the UI thread. An if-else chain uses the current intent, the
 * snapshot's open intents and the reminder setting to pick at most one intent action, and the
 * method finishes by refreshing the data properties.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Soap.Extensions;
using Soap.Mapping;
using Microsoft.Rest;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using static Soap.Utils.UIUtils;
using Bold = System.Windows.Documents.Bold;
using Color = System.Drawing.Color;
using FileAccess = System.IO.FileAccess;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Timers.Timer;
using System.Windows;

namespace Soap.SyncTrafficManager.Managers
{
    public partial class ProjectSyncManager : NotifyPropertyBase, IDisposable
    {
        /// <summary>
        /// Every failure is logged and rethrown, so the method only returns when all steps succeed,
        /// and then it returns 0.
        /// </summary>
        private async Task<int> fetchStateAndBringLocalUptoTheSpeed(OperationTracker ot,Models.ProjectInfo projectInfo, OperationTracker diaOT)
        {
            try
            {
                ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"Entering - fetchStateAndBringLocalUptoTheSpeed");
                ProjectSyncState?.CurrentProjectSession?.SendHeartbeatBeforeReconnect();
                ProjectSyncState.EmitCurrentState(ot.Forward(), "Before state:");
                // retryCount only goes up on 429 responses. delaySeconds is passed into the next
                // fetch so that attempt gets the last backoff value.
                int retryCount = 0;
                int maxRetries = 5;
                int delaySeconds = 0;
                ProjectSyncStateSnapshot result = null;
                // The loop ends by break on success or by a throw. On the fifth 429 the method
                // throws before the loop condition is checked again.
                while (retryCount < maxRetries)
                {
                    try
                    {
                        result = await MelreNixAppHelper.Instance.GetProjectSyncStateRateLimitedAsync(ProjectGuid, retryCount, delaySeconds).ConfigureAwait(false);
                        break;

                    }
                    catch (Exception ex)
                    {
                        if (ex is HttpOperationException httpEx && httpEx.Response?.StatusCode == (HttpStatusCode)429)
                        {
                            
                            // Because of ++, the count goes up before the fallback is worked out.
                            // The first 429 gives retryCount 1 and a fallback of 12 s, the second
                            // gives 14 s, and so on.
                            int backoffDelay = ExtractDelayFromHeaders(httpEx?.Response, 10 + 2 * (++retryCount));
                            delaySeconds = backoffDelay;
                            
                            
                            ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"Received 429 Too Many Requests. Backoff retry count: {retryCount}, delaying for {backoffDelay} s before retrying.");
                            // On the fifth 429 the method throws with the HTTP exception as inner
                            // and does not wait. The outer catch logs it again.
                            if (retryCount >= maxRetries)
                            {
                                ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"Max backoff retry attempts reached ({maxRetries}). Aborting fetchStateAndBringLocalUptoTheSpeed.");
                                throw new Exception($"Max backoff retry attempts reached ({maxRetries}) for fetchStateAndBringLocalUptoTheSpeed due to repeated 429 Too Many Requests errors.", httpEx);
                            }
                            // The backoff is in seconds and Task.Delay takes milliseconds.
                            await Task.Delay(backoffDelay * 1000).ConfigureAwait(false);
                        }
                        else if (ex is HttpOperationException)
                        {
                            ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"HttpException in fetchStateAndBringLocalUptoTheSpeed: {ex.AllDetails()}");
                            throw;
                        }
                        else
                        {
                            ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"Exception in fetchStateAndBringLocalUptoTheSpeed: {ex.AllDetails()}");
                            throw;
                        }
                    }
                }
                
                ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"result is null: {result == null}");
                // If the server returned a null snapshot, the emit is skipped and the code carries
                // on.
                result?.EmitState(ot.Forward(), "From server:", ProjectGuidShortened);
                var projectConfig = await MelreNixAppHelper.Instance.GetProjectConfigAsync(projectInfo.ProjectConfigGuid,
                        false)
                    .ConfigureAwait(false);
                ProjectSettings projectSettings = null;
                // Without an override value, projectSettings stays null.
                if (projectInfo.HasProjectOverrideValue)
                    projectSettings = await MelreNixAppHelper.Instance.GetProjectSettingAsync(ProjectGuid, false)
                        .ConfigureAwait(false);

                // Invoke runs on the UI thread and blocks until it is done. If the config or its
                // admin settings are missing, the existing counts are kept.
                Soap.Utils.UIUtils.UIDispatcher.Invoke(() =>
                {
                    AutoCountBehind = projectConfig?.AdminAssistanceSettings?.AutoCount ?? AutoCountBehind;
                    ManualCountLastApproved = projectConfig?.AdminAssistanceSettings?.ManualCount ?? ManualCountLastApproved;                
                });

                // This is recorded before the chain below runs any intent action.
                var hadCurrentSyncIntent = CurrentSyncIntent != null;

                // Only queued, started and pre-approval intents count as open intents. A null snapshot or
                // intent list gives false.
                var hadExistingIntents = result?.SyncIntents?.Any(x => x.StatusEnum == SyncIntentStatus.InQueue || x.StatusEnum == SyncIntentStatus.SyncStarted || x.StatusEnum == SyncIntentStatus.PreApproval) ?? false;

                // A null current intent gives false here.
                var ifApprovedOrSyncStarted = (CurrentSyncIntent?.StatusEnum == SyncIntentStatus.ApprovedAndAwaiting ||
                                               CurrentSyncIntent?.StatusEnum == SyncIntentStatus.SyncStarted);

                var isSyncReminderEnabled = SyncManagementSettings?.EnableSyncReminderSettings == true;

                // True only when reminders are on and the server snapshot has at least one open
                // intent.
                var iReturnInsteadSettingProperty =
                    isSyncReminderEnabled && hadExistingIntents;


                /**
                 * This big if-if-esle usually happen when first open a sync ready, and some connection event occurs.
                 * The purpose is to send sync intent to admin, if there is none
                 */
                if (ifApprovedOrSyncStarted)
                {
                    // An approved or started intent wins over every other branch, and nothing is
                    // sent.
                    ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"do nothing; let it finish sync");
                }
                else if (iReturnInsteadSettingProperty)
                {
                    // If the current intent is before approval, it is resent. If it is null or in
                    // any other state, intents are fetched instead.
                    if (CurrentSyncIntent?.IsInBeforeApprovalState()??false)
                        await sendSyncANDreturnIntentIfNotAwaiting($"{PreviousWindowName} | From StartSyncWatcherThreadAndSendSyncState", true).ConfigureAwait(false);
                    else
                        await fetchAndGetSentOrNewSyncIntents($"{PreviousWindowName} | From StartSyncWatcherThreadAndSendSyncState", true).ConfigureAwait(false);
                }
                else if (isSyncReminderEnabled)
                {
                    // Reminders are on but the server has no open intents, so the watcher is
                    // started with false before the fetch.
                    bool isProperlyInitiated = false;
                    enableStateLessManyIntentWatcherThread(isProperlyInitiated);
                    await fetchAndGetSentOrNewSyncIntents($"{PreviousWindowName} | From StartSyncWatcherThreadAndSendSyncState", true).ConfigureAwait(false);
                }
                else if (hadExistingIntents && (CurrentSyncIntent?.IsInBeforeApprovalState()??false))
                {
                    // Reached only with reminders off, while the server has open intents and the
                    // local intent is still before approval.
                    await sendSyncANDreturnIntentIfNotAwaiting($"{PreviousWindowName} | From StartSyncWatcherThreadAndSendSyncState", true).ConfigureAwait(false);
                }
                else if (hadCurrentSyncIntent && !hadExistingIntents)
                {
                    // A local intent exists but the server has no open intents, so the intents are
                    // fetched again. If no branch matches, nothing is done with intents.
                    await fetchAndGetSentOrNewSyncIntents($"{PreviousWindowName} | From StartSyncWatcherThreadAndSendSyncState", true).ConfigureAwait(false);
                }

                // The after state and the property refresh only run when every earlier step
                // succeeded.
                ProjectSyncState.EmitCurrentState(ot.Forward(), "After state:");

                ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"Refreshing data properties");
                RefreshAllDataProperties();
            }
            catch (Exception ex)
            {
                // This also catches the max-retry exception and the rethrown HTTP errors. Plain
                // throw keeps the original stack trace.
                ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"fetchStateAndBringLocalUptoTheSpeed - Exception {ex.AllDetails()}");
                throw;
            }
            ClientSyncManager.Instance.AddLog(diaOT, ProjectGuidShortened, $"Exiting - fetchStateAndBringLocalUptoTheSpeed");
            
            // There is no other return path, so 0 only means the method finished.
            return 0;
        }
    }
}
