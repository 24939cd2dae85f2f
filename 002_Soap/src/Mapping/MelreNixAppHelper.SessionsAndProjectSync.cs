/*
 * Forwards session logging, project-sync queue and operation calls, and project group requests to
 * Instance.ApiClient, almost always under CompanyId, wrapping the arguments in request-options
 * objects. Many methods check for null or blank input first and return false or null without
 * making any call. Where the client replies with a nullable bool, the wrapper turns null into
 * false with ?? false. The session-logging methods write entry and exit diagnostic lines around
 * the call, keyed by one tracker entry per call. Every await uses ConfigureAwait(false), and a few
 * blocking methods mirror their async counterparts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Soap.Extensions;
using Soap.Models;
using Soap.Utils;
using DiagnosticLogging = Soap.Utils.DiagnosticLogging;
using System;
using System.Threading;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        /// <summary>
        /// Sends the Revit and user sessions together under CompanyId and returns the client's
        /// string reply unchanged; nothing is caught, so client exceptions reach the caller.
        /// </summary>
        public async Task<string> LogNewUserSessionAsync(RevitSession revitSession, UserSession userSession)
        {
            // One tracker entry per call; both the entry and the exit log lines below are given
            // this same entry.
            var ot = OperationTracker.NewEntry();
            // The message and the tracker are passed as delegates, not values; the thread id is
            // captured when the message delegate runs.
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(LogNewUserSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            // Because of ConfigureAwait(false), the code after the await can resume on a different
            // thread, so the exit line may record a different thread id than the entry line.
            var result = await Instance.ApiClient.LogNewUserSessionAsync(CompanyId, new RequestOptionsLogUserSession(revitSession, userSession)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(LogNewUserSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }

        /// <summary>
        /// Pairs the project session with the helper's current Username and returns the client's
        /// string reply.
        /// </summary>
        public async Task<string> LogProjectUserSessionAsync(ProjectSession projectSession)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(LogProjectUserSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var result = await Instance.ApiClient.LogNewProjectSessionAsync(CompanyId, new RequestOptionsLogProjectSession(projectSession, Username)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(LogProjectUserSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }

        /// <summary>
        /// Builds the same request as LogProjectUserSessionAsync but calls the 2 endpoint, which
        /// returns a ProjectSession object instead of a string.
        /// </summary>
        public async Task<ProjectSession> LogProjectUserSession2Async(ProjectSession projectSession)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(LogProjectUserSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var result = await Instance.ApiClient.LogNewProjectSession2Async(CompanyId, new RequestOptionsLogProjectSession(projectSession, Username)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(LogProjectUserSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }

        /// <summary>
        /// Builds the request from the session's ProjectSessionGuid and ProjectGuid, the current
        /// Username and the new stat; a null projectSession throws when its properties are read,
        /// before any call is made.
        /// </summary>
        public async Task<bool> LogSingleSyncStatAsync(ProjectSession projectSession, ProjectSyncStat newSyncStat)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(LogSingleSyncStatAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var result = await Instance.ApiClient.LogSingleSyncStatAsync(CompanyId, new RequestOptionLogSyncStat(projectSession.ProjectSessionGuid, Username, projectSession.ProjectGuid, newSyncStat)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(LogSingleSyncStatAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            // A null reply from the client is reported as failure: null becomes false.
            return result ?? false;
        }

        /// <summary>
        /// Builds the same request as LogSingleSyncStatAsync but returns the stat the server sends
        /// back; a null reply is passed through as null.
        /// </summary>
        public async Task<ProjectSyncStat> LogSingleSyncStat2Async(ProjectSession projectSession, ProjectSyncStat newSyncStat)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(LogSingleSyncStat2Async)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var result = await Instance.ApiClient.LogSingleSyncStat2Async(CompanyId, new RequestOptionLogSyncStat(projectSession.ProjectSessionGuid, Username, projectSession.ProjectGuid, newSyncStat)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(LogSingleSyncStat2Async)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }

        /// <summary>
        /// This is the only method here that catches every exception, and it also lets the caller
        /// override the company.
        /// </summary>
        public async Task<bool> LogEndOfRevitAndUserSessionAsync(RequestOptionsEndRevitAndUserSession requestOptions, string explicitCompanyId)
        {
            // An explicit id such as "abc" is used as given, and null falls back to CompanyId; an
            // empty string is not null, so it is kept and then rejected by the check below rather
            // than replaced.
            string companyId = explicitCompanyId ?? CompanyId;

            // With null options or an empty company the method returns false at once, with no
            // logging and no call.
            if (requestOptions != null && string.IsNullOrEmpty(companyId) == false)
            {
                var ot = OperationTracker.NewEntry();
                
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(LogEndOfRevitAndUserSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
                try
                {
                    // When offline, control leaves the try without returning, the finally block
                    // logs the exit, and the method returns false at the end.
                    if (InternetConnection.IsConnectedToInternet())
                    {
                        // The request task is started here, before the "Awaiting" line is logged,
                        // so the call is already in flight when that line is written.
                        var request = Instance.ApiClient.LogEndOfRevitAndUserSessionAsync(companyId, requestOptions).ConfigureAwait(false);
                        DiagnosticLogging.Instance.LogIfEnabled(() => $"Awaiting async request; may shutdown before call finishes; {Thread.CurrentThread.ManagedThreadId}", () => ot);
                        // await binds tighter than ??, so the awaited bool? is what gets the
                        // fallback: a null reply becomes false.
                        return await request ?? false;
                    }
                }
                catch (Exception ex)
                {
                    // Every exception, including those from the client, is logged with full
                    // details and then swallowed; the method then returns false.
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => ot);
                }
                finally
                {
                    // Runs on every path through the try, including the successful return, so each
                    // guarded call logs exactly one exit line.
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(LogEndOfRevitAndUserSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
                }
            }

            return false;
        }    

        /// <summary>
        /// Unlike the method above, this uses only CompanyId, makes the connectivity check part of
        /// the guard and has no catch; offline or invalid input returns false without logging, and
        /// client exceptions propagate.
        /// </summary>
        public async Task<bool> LogEndOfProjectSessionAsync(RequestOptionsEndProjectSession requestOptions)
        {

            if (requestOptions != null && string.IsNullOrEmpty(CompanyId) == false && InternetConnection.IsConnectedToInternet())
            {
                var ot = OperationTracker.NewEntry();
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(LogEndOfProjectSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
                var result = await Instance.ApiClient.LogEndOfProjectSessionAsync(CompanyId, requestOptions).ConfigureAwait(false);
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(LogEndOfProjectSessionAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
                return result ?? false;
            }

            return false;
        }

        #region ProjectSync Communications

        /// <summary>
        /// Fetches the message for the given guid under CompanyId and returns the client's string
        /// unchanged.
        /// </summary>
        public async Task<string> GetRTFMessageContentAsync(string guid)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(GetRTFMessageContentAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var result = await Instance.ApiClient.GetRTFMessageFromGUIDAsync(CompanyId, guid).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(GetRTFMessageContentAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }

        /// <summary>
        /// This overload takes the company from the caller instead of using CompanyId, so messages
        /// of another company can be fetched.
        /// </summary>
        public async Task<string> GetRTFMessageContentAsync(string companyId, string guid)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(GetRTFMessageContentAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            var result = await Instance.ApiClient.GetRTFMessageFromGUIDAsync(companyId, guid).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(GetRTFMessageContentAsync)} {Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }

        /// <summary>
        /// A null intent returns null without a call; otherwise the result is the intent the server
        /// sends back.
        /// </summary>
        public async Task<SyncIntent> RegisterIntentAsync(SyncIntent syncIntent)
        {
            SyncIntent registeredSyncIntent = null;
            if (syncIntent != null)
            {
                var options = new RequestOptionsSyncIntent { SyncIntent = syncIntent };

                registeredSyncIntent = await Instance.ApiClient.RegisterIntentAsync(CompanyId, options).ConfigureAwait(false);
            }

            return registeredSyncIntent;
        }

        /// <summary>
        /// Blocking counterpart of RegisterIntentAsync, with the same null handling.
        /// </summary>
        public SyncIntent RegisterIntentSYNC(SyncIntent syncIntent)
        {
            SyncIntent registeredSyncIntent = null;
            if (syncIntent != null)
            {
                var options = new RequestOptionsSyncIntent { SyncIntent = syncIntent };

                registeredSyncIntent = Instance.ApiClient.RegisterIntent(CompanyId, options);
            }

            return registeredSyncIntent;
        }
        
        /// <summary>
        /// Returns false without a call when either the options or their SyncIdentity is null.
        /// </summary>
        public async Task<bool> DeleteSyncIntentAsync(RequestOptionsDeleteSyncIntent requestOptions)
        {
            bool result = false;
            if (requestOptions?.SyncIdentity != null)
            {
                // Changes the caller's object: CompanyLicenseGuid is overwritten with CompanyId
                // before sending, whatever the caller had set.
                requestOptions.SyncIdentity.CompanyLicenseGuid = CompanyId;
                result = (await Instance.ApiClient.DeleteSyncIntentAsync(CompanyId, requestOptions).ConfigureAwait(false)) ?? false;
            }

            return result;
        }

        /// <summary>
        /// Returns no result; a null intent is skipped, and exceptions from the client propagate.
        /// </summary>
        public async Task UserCancelledIntentAsync(SyncIntent syncIntent)
        {
            if (syncIntent != null)
            {
                var options = new RequestOptionsSyncIntent { SyncIntent = syncIntent };

                await Instance.ApiClient.UserCancelledIntentAsync(CompanyId, options).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Blocking counterpart; whatever the client call returns is discarded.
        /// </summary>
        public void UserCancelledIntent(SyncIntent syncIntent)
        {
            if (syncIntent != null)
            {
                var options = new RequestOptionsSyncIntent { SyncIntent = syncIntent };

                Instance.ApiClient.UserCancelledIntent(CompanyId, options);
            }
        }

        /// <summary>
        /// Returns false for a null intent and for a null reply.
        /// </summary>
        public async Task<bool> AdminCancelledIntentAsync(SyncIntent syncIntent)
        {
            bool result = false;
            if (syncIntent != null)
            {
                var options = new RequestOptionsSyncIntent { SyncIntent = syncIntent };

                result = (await Instance.ApiClient.AdminCancelledIntentAsync(CompanyId, options).ConfigureAwait(false)) ?? false;
            }

            return result;
        }

        /// <summary>
        /// Same pattern for a sync operation: false for null input or a null reply.
        /// </summary>
        public async Task<bool> AdminKilledSyncOperationAsync(SyncOperation syncOperation)
        {
            bool result = false;
            if (syncOperation != null)
            {
                var options = new RequestOptionsSyncOperation { SyncOperation = syncOperation };

                result = (await Instance.ApiClient.AdminKilledSyncOperationAsync(CompanyId, options).ConfigureAwait(false)) ?? false;
            }

            return result;
        }
        /// <summary>
        /// Returns the operation the server sends back, or null when the input is null.
        /// </summary>
        public async Task<SyncOperation> UserSyncStartedAsync(SyncOperation syncOperation)
        {
            SyncOperation result = null;
            if (syncOperation != null)
            {
                var options = new RequestOptionsSyncOperation { SyncOperation = syncOperation };

                result = await Instance.ApiClient.UserSyncStartedAsync(CompanyId, options).ConfigureAwait(false);
            }

            return result;
        }
        /// <summary>
        /// Blocking counterpart of UserSyncStartedAsync.
        /// </summary>
        public SyncOperation UserSyncStarted(SyncOperation syncOperation)
        {
            SyncOperation result = null;
            if (syncOperation != null)
            {
                var options = new RequestOptionsSyncOperation { SyncOperation = syncOperation };

                result = Instance.ApiClient.UserSyncStarted(CompanyId, options);
            }
            return result;

        }
        
        /// <summary>
        /// Every exception is swallowed, so callers cannot tell whether the server recorded the
        /// completion.
        /// </summary>
        public async Task UserSyncCompletedAsync(SyncOperation syncOperation)
        {
            try
            {
                if (syncOperation != null)
                {
                    var options = new RequestOptionsSyncOperation { SyncOperation = syncOperation };

                    await Instance.ApiClient.UserSyncCompletedAsync(CompanyId, options).ConfigureAwait(false);
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Like UserSyncCompletedAsync but returns the server's operation; null comes back both for
        /// null input and after any exception, and the caller cannot tell the two apart.
        /// </summary>
        public async Task<SyncOperation> UserSyncCompleted2Async(SyncOperation syncOperation)
        {
            SyncOperation operation = null;
            try
            {
                if (syncOperation != null)
                {
                    var options = new RequestOptionsSyncOperation { SyncOperation = syncOperation };

                    operation = await Instance.ApiClient.UserSyncCompleted2Async(CompanyId, options).ConfigureAwait(false);
                }
            }
            catch
            {
                // ignored
            }

            return operation;
        }

        /// <summary>
        /// There is no null guard here; a null operation is wrapped and sent as it is.
        /// </summary>
        public async Task UserSyncBlockedOrUnblockedAsync(SyncOperation syncOperation)
        {
            var options = new RequestOptionsSyncOperation { SyncOperation = syncOperation };

            await Instance.ApiClient.UserSyncBlockedOrUnblockedAsync(CompanyId, options).ConfigureAwait(false);
        }

        /// <summary>Tells the back end that the sync operation is still running.</summary>
        public async Task<bool?> SyncOperationAliveAsync(SyncOperation syncOperation)
        {
            // A null syncOperation does not throw; ?. puts a null project guid and id into the
            // identity. The client's bool? is returned as is, including null.
            return await Instance.ApiClient.SyncOperationAliveAsync(CompanyId, new SyncOperationIdentity(CompanyId, syncOperation?.ProjectGuid, syncOperation?.Id)).ConfigureAwait(false);
        }

        /// <summary>
        /// A null, empty or whitespace project guid returns null, not an empty list, so callers
        /// must check for null.
        /// </summary>
        public async Task<IList<SyncOperation>> GetActiveSyncOperationsAsync(string projectGuid)
        {
            IList<SyncOperation> result = null;
            if (!string.IsNullOrWhiteSpace(projectGuid))
            {
                result = await Instance.ApiClient.GetActiveSyncOperationsAsync(CompanyId, projectGuid).ConfigureAwait(false);
            }

            return result;
        }

        /// <summary>
        /// Uses the same blank-guid guard; the result is null when the guid is blank or when the
        /// client returns null.
        /// </summary>
        public async Task<SyncIntent> GetFirstInQueueAsync(string projectGuid)
        {
            SyncIntent result = null;
            if (!string.IsNullOrWhiteSpace(projectGuid))
            {
                result = await Instance.ApiClient.GetFirstInQueueAsync(CompanyId, projectGuid).ConfigureAwait(false);
            }

            return result;
        }

        /// <summary>
        /// Returns false for a null intent and for a null reply.
        /// </summary>
        public async Task<bool> SetSyncIntentApprovalAsync(SyncIntent syncIntent)
        {
            bool result = false;
            if (syncIntent != null)
            {
                var options = new RequestOptionsSyncIntent { SyncIntent = syncIntent };

                result = (await Instance.ApiClient.SetSyncIntentApprovalAsync(CompanyId,options).ConfigureAwait(false)) ?? false;
            }

            return result;
        }

        /// <summary>
        /// Chooses the endpoint by the intent's scheduled time; markIntentAsUnblocking is forwarded
        /// unchanged, null included.
        /// </summary>
        public async Task<bool> UpdateSyncIntentScheduledTimeAsync(SyncIntent syncIntent, bool? markIntentAsUnblocking)
        {
            bool result = false;
            if (syncIntent != null)
            {
                // Compares against LocalClock's adjusted UTC now with <=: a WhenUtc equal to now
                // or in the past goes to the "now" endpoint, and one a minute ahead goes to
                // RescheduleSyncIntentAsync.
                if (syncIntent.WhenUtc <= LocalClock.Instance.GetAdjustedUtcNow())
                    result = (await Instance.ApiClient.RescheduleSyncIntentNowAsync(CompanyId, new RequestOptionsRescheduleSyncIntent{ SyncIntent = syncIntent, MarkIntentAsUnblocking = markIntentAsUnblocking}).ConfigureAwait(false)) ?? false;
                else
                    result = (await Instance.ApiClient.RescheduleSyncIntentAsync(CompanyId, new RequestOptionsRescheduleSyncIntent { SyncIntent = syncIntent, MarkIntentAsUnblocking = markIntentAsUnblocking }).ConfigureAwait(false)) ?? false;
            }

            return result;
        }

        /// <summary>
        /// Returns false for a null intent and for a null reply.
        /// </summary>
        public async Task<bool> ReschedulePreApprovedIntentAsync(SyncIntent syncIntent)
        {
            bool result = false;
            if (syncIntent != null)
            {
                var options = new RequestOptionsSyncIntent { SyncIntent = syncIntent };

                result = (await Instance.ApiClient.ReschedulePreApprovedIntentAsync(CompanyId, options).ConfigureAwait(false)) ?? false;
            }

            return result;
        }

        /// <summary>
        /// CompanyId is sent twice, as the route argument and as CompanyLicenseGuid inside the
        /// options.
        /// </summary>
        public async Task<bool> PreApprovalAcceptedAsync(SyncIntentApproval syncIntentApproval)
        {
            bool result = false;
            if (syncIntentApproval != null)
            {
                var options = new RequestOptionSyncIntentApproval
                {
                    CompanyLicenseGuid = CompanyId,
                    IntentApproval = syncIntentApproval
                };

                result = (await Instance.ApiClient
                    .PreApprovalAcceptedAsync(CompanyId, options)
                    .ConfigureAwait(false)) ?? false;
            }

            return result;
        }
        
        /// <summary>
        /// Adds the project guid to the options and calls the 2 endpoint; projectGuid is not
        /// checked, so a null is sent as it is.
        /// </summary>
        public async Task<bool> PreApprovalAcceptedAsync2(string projectGuid, SyncIntentApproval syncIntentApproval)
        {
            bool result = false;
            if (syncIntentApproval != null)
            {
                var options = new RequestOptionSyncIntentApproval
                {
                    CompanyLicenseGuid = CompanyId,
                    ProjectGuid = projectGuid,
                    IntentApproval = syncIntentApproval
                };

                result = (await Instance.ApiClient
                    .PreApprovalAccepted2Async(CompanyId, options)
                    .ConfigureAwait(false)) ?? false;
            }

            return result;
        }
        /// <summary>
        /// Used while queueing an intent to get the status of the sync and query status
        /// </summary>
        public async Task<ProjectSyncStateSnapshot> GetProjectSyncStateAsync(string projectGuid)
        {
            ProjectSyncStateSnapshot result = null;

            if (!string.IsNullOrWhiteSpace(projectGuid))
            {
                result = await Instance.ApiClient.GetProjectSyncStateAsync(CompanyId, projectGuid).ConfigureAwait(false);
            }

            return result;
        }
        /// <summary>
        /// Forwards the caller's attempt count and previous backoff in seconds without changing
        /// them; this method computes no backoff itself.
        /// </summary>
        public async Task<ProjectSyncStateSnapshot> GetProjectSyncStateRateLimitedAsync(string projectGuid, int attemptCount, int prevBackoffTime)
        {
            ProjectSyncStateSnapshot result = null;

            if (!string.IsNullOrWhiteSpace(projectGuid))
            {
                // The SignalR connection id is read from the static connection manager at call
                // time, so the request carries whatever connection is current at that moment.
                RequestOptionProjectSyncState requestOption = new RequestOptionProjectSyncState { AttemptCount = attemptCount, CompanyLicenseGuid = CompanyId, PrevBackoffIntervalInSec = prevBackoffTime, ProjectGuid = projectGuid, SignalrConnectionId = Soap.SignalR.SignalRConnectionManager.SignalRService.ConnectionId };

                result = await Instance.ApiClient.GetProjectSyncStateRateLimitedAsync(CompanyId, requestOption).ConfigureAwait(false);
            }

            return result;
        }
        /// <summary>
        /// Blocking counterpart of GetProjectSyncStateAsync, with the same blank-guid guard.
        /// </summary>
        public ProjectSyncStateSnapshot GetProjectSyncState(string projectGuid)
        {
            ProjectSyncStateSnapshot result = null;

            if (!string.IsNullOrWhiteSpace(projectGuid))
            {
                result = Instance.ApiClient.GetProjectSyncState(CompanyId, projectGuid);
            }

            return result;
        }

        /// <summary>
        /// Each time a new intent is added, it pokes the node server with 
        /// the latest SyncIntent and this method will received it    
        /// This nudges the server into "sending ok to all" if the call stack is empty and it needs approval to proceed
        /// </summary>
        /// <returns>the server's reply to the request; the outcome will be seen in SignalR </returns>
        public async Task<string> ApproveNextIntentAsync(SyncIntent syncIntent, string callerId)
        {
          // There are no null checks here; the intent and callerId go straight to the client
          // together with CompanyId.
          return await Instance.ApiClient.ApproveNextIntentNudgeFromClientAsync(CompanyId, syncIntent, callerId).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns false for a null intent and for a null reply.
        /// </summary>
        public async Task<bool> UpdateSyncIntentPriorityAsync(SyncIntent syncIntent)
        {
            bool result = false;
            if (syncIntent != null)
            {
                var options = new RequestOptionsSyncIntent { SyncIntent = syncIntent };
                result = (await Instance.ApiClient.UpdateIntentsPriorityAsync(CompanyId,options).ConfigureAwait(false)) ?? false;
            }

            return result;
        }

        /// <summary>
        /// This and the two methods below pass inMemoryStateDataToken as the first argument instead
        /// of CompanyId and take the company guid from the caller; the client's bool? is returned
        /// unchanged.
        /// </summary>
        public async Task<bool?> RegenerateInMemoryState(string companyGuid, string projectGuid)
        {
            return await Instance.ApiClient.RegenerateInMemoryStateAsync(inMemoryStateDataToken, companyGuid, projectGuid).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the client's snapshot list unchanged, so it can be null.
        /// </summary>
        public async Task<IList<ProjectSyncStateSnapshot>> GetSyncStateSnapshots(string companyGuid)
        {
            return await Instance.ApiClient.GetSyncStateSnapshotAsync(inMemoryStateDataToken, companyGuid).ConfigureAwait(false);
        }

        /// <summary>
        /// projectGuids is a single string forwarded as it is; this method does not split or
        /// validate it.
        /// </summary>
        public async Task<bool?> DeleteSyncState(string companyGuid, string projectGuids)
        {
            return await Instance.ApiClient.DeleteSyncStateAsync(inMemoryStateDataToken, companyGuid, projectGuids).ConfigureAwait(false);
        }
        #endregion //ProjectSync Communications


        #region ProjectFeed APIs

        /// <summary>
        /// The reply is copied into a new List with LINQ ToList.
        /// </summary>
        public async Task<List<ProjectFeed>> GetAllProjectGroupsAsync()
        {
            return (await Instance.ApiClient.GetAllProjectGroupsAsync(CompanyId).ConfigureAwait(false)).ToList();
        }

        /// <summary>
        /// isArchived is forwarded unchanged, and the reply is copied into a new List.
        /// </summary>
        public async Task<List<ProjectFeedInfo>> GetAllProjectGroups2Async(bool isArchived)
        {
            return (await Instance.ApiClient.GetAllProjectGroups2Async(CompanyId, isArchived).ConfigureAwait(false)).ToList();
        }

        /// <summary>
        /// Calls the 2 create endpoint; a null feedInfo returns null without a call.
        /// </summary>
        public async Task<ProjectFeedInfo> CreateNewProjectGroupAsync(ProjectFeedInfo feedInfo)
        {
            ProjectFeedInfo response = null;

            if (feedInfo != null)
            {
                var options = new RequestOptionCreateNewProjectGroup { FeedInfo = feedInfo };
                response = await Instance.ApiClient.CreateNewProjectGroup2Async(CompanyId, options).ConfigureAwait(false);
            }

            return response;
        }

        /// <summary>
        /// Rename uses the same options type as create and the 2 rename endpoint; a null feedInfo
        /// returns null.
        /// </summary>
        public async Task<ProjectFeedInfo> RenameProjectGroupAsync(ProjectFeedInfo feedInfo)
        {
            ProjectFeedInfo response = null;

            if (feedInfo != null)
            {
                var options = new RequestOptionCreateNewProjectGroup { FeedInfo = feedInfo };
                response = await Instance.ApiClient.RenameProjectGroup2Async(CompanyId, options).ConfigureAwait(false);
            }

            return response;
        }
        #endregion
    }
}
