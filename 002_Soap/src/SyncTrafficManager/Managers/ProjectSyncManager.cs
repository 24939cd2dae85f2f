/*
 * Asks a remote service to approve the next sync intent when a timer fires, logging each step
 * under a single operation-tracker entry. The handler stops the timer, checks connectivity and the
 * pending intent, then retries the approval call, and failures end up only in the log. Two helpers
 * read a retry delay from a response's Retry-After header and match an intent against the current
 * one.
 */
using System;
using System.Linq;
using Soap.MVVM;
using Soap.Models;
using Soap.Utils;
using Soap.Extensions;
using Soap.Mapping;
using Microsoft.Rest;

namespace Soap.SyncTrafficManager.Managers
{
    public partial class ProjectSyncManager : NotifyPropertyBase, IDisposable
    {
        private async void NudgeIntentTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            var ot = OperationTracker.NewEntry();

            try
            {
                // Stops the timer before the slow approval work so another tick cannot start a
                // second nudge meanwhile; nothing in this handler restarts it.
                _nudgeIntentTimer?.Stop();

                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", "NudgeIntentTimer_Elapsed, Enter");

                if (InternetConnection.IsConnectedToInternet())
                {
                    if (syncIntentToNudge != null)
                    {
                        // throwExceptionAtLast lets a failure on the last attempt reach the catch
                        // below, where it is logged instead of escaping this async void handler.
                        await ExecutionUtils.RetryOnFailure(async () =>
                        {
                            var approveResult = await MelreNixAppHelper.Instance.ApproveNextIntentAsync(syncIntentToNudge, "Nudge From addin").ConfigureAwait(false);
                            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened, "ApproveNextIntentAsync, ApproveNextIntentAsync response:" + approveResult);

                            return 1;//RetryOnFailure requires return type
                        },
                            "ApproveNextIntentAsync",
                            maxRetries: 2,
                            delayBetweenTries: 20000,
                            operationTracker: ot,
                            throwExceptionAtLast: true).ConfigureAwait(false);
                    }
                    else
                    {
                        ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"NudgeIntentTimer_Elapsed, syncIntentToNudge is null");
                    }
                }
                else
                {
                    ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"NudgeIntentTimer_Elapsed, API ApproveNextIntentAsync> No internet");
                }
            }
            catch (Exception ex)
            {
                ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened, $"NudgeIntentTimer_Elapsed, Exception - {ex.AllDetails()}");
            }

            // Runs on every path, because the catch logs without rethrowing.
            ClientSyncManager.Instance.AddLog(ot, ProjectGuidShortened ?? "", $"NudgeIntentTimer_Elapsed, Exit");
        }

        internal static int GetRetryDelayFromResponse(HttpResponseMessageWrapper response, int defaultValue)
        {
            try
            {
                // A missing header or a non-numeric value such as an HTTP-date makes this or the
                // conversion throw, so defaultValue is returned; a header of "30" yields 30.
                var headerValues = response.Headers["Retry-After"];
                return System.Convert.ToInt32(headerValues.FirstOrDefault());
            }
            catch
            {
                // ignored
            }

            return  defaultValue;
        }

        /// <summary>
        /// An intent matches only when both its Id and its ProjectGuid equal those of
        /// CurrentSyncIntent.
        /// </summary>
        private bool IsDeactivated(SyncIntent x) => x.Id == CurrentSyncIntent.Id && x.ProjectGuid == CurrentSyncIntent.ProjectGuid;
    }
}
