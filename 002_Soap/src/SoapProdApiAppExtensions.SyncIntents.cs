namespace Soap
{
    using Microsoft.Rest;
    using Models;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static SyncIntent RegisterIntent(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions)
        {
            // Runs the async call on the default thread pool scheduler and blocks on the result,
            // so the continuation never tries to resume on a caller's synchronization context;
            // calling the async method and waiting on it directly from a UI thread could deadlock.
            // GetAwaiter().GetResult() rethrows the original exception rather than wrapping it in
            // an AggregateException. No cancellation token reaches the call, so the blocking form
            // cannot be cancelled.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RegisterIntentAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<Models.SyncIntent> RegisterIntentAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passes null for custom headers, so only the client's default headers go out. The
            // using block disposes the response wrapper, and with it the underlying HTTP response,
            // once the body has been read. ConfigureAwait(false) keeps the continuation off any
            // captured context, which the blocking wrapper depends on.
            using (var _result = await operations.RegisterIntentWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The body is already deserialized before disposal, so returning it after the
                // wrapper is disposed is fine. It may be null if the service replies with an empty
                // body.
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='identity'>
            /// </param>
        public static SyncIntent GetSyncIntent(this ISoapProdApiApp operations, string licenseGuid, SyncIntentIdentity identity)
        {
            // Same blocking pattern as RegisterIntent: it runs on the thread pool to avoid
            // capturing a caller's context, has no cancellation, and rethrows the unwrapped
            // exception.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetSyncIntentAsync(licenseGuid, identity), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='identity'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<Models.SyncIntent> GetSyncIntentAsync(this ISoapProdApiApp operations, string licenseGuid, SyncIntentIdentity identity, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The identity value picks which intent is fetched. The response wrapper is disposed
            // once the body has been taken.
            using (var _result = await operations.GetSyncIntentWithHttpMessagesAsync(licenseGuid, identity, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? DeleteSyncIntent(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsDeleteSyncIntent requestOptions)
        {
            // Blocking form of DeleteSyncIntentAsync. The nullable bool result passes through
            // unchanged, so a null from the service reaches the caller as null and not as false.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteSyncIntentAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> DeleteSyncIntentAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsDeleteSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The result is bool?. Callers should treat null as a third outcome, separate from
            // true and false.
            using (var _result = await operations.DeleteSyncIntentWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? DeleteSyncIntentAndOperation(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsDeleteSyncIntentAndOperation requestOptions)
        {
            // Blocking form that removes an intent and its operation in one service call. It uses
            // the same thread pool pattern and offers no cancellation.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteSyncIntentAndOperationAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> DeleteSyncIntentAndOperationAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsDeleteSyncIntentAndOperation requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A single request covers both removals, so the client never issues two separate calls
            // that could leave the intent deleted while its operation remains.
            using (var _result = await operations.DeleteSyncIntentAndOperationWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static void UserCancelledIntent(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions)
        {
            // No value is returned. Only an exception from the service call signals failure, and
            // GetResult() rethrows it on the calling thread.
            System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UserCancelledIntentAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task UserCancelledIntentAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response wrapper is neither kept nor disposed here, and the method completes
            // once the call returns without reading any body.
            await operations.UserCancelledIntentWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false);
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? AdminCancelledIntent(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions)
        {
            // Blocking form of the admin cancel. Unlike UserCancelledIntent, which takes the same
            // options type, it returns a nullable bool result.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AdminCancelledIntentAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> AdminCancelledIntentAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The nullable bool from the service is returned as it stands, and the wrapper is
            // disposed after the body is read.
            using (var _result = await operations.AdminCancelledIntentWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? AdminKilledSyncOperation(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions)
        {
            // Blocking form that reports an admin ending a running sync operation. It takes
            // operation options, not intent options.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AdminKilledSyncOperationAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> AdminKilledSyncOperationAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The body is returned unchanged, and null is possible.
            using (var _result = await operations.AdminKilledSyncOperationWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? UserSyncBlockedOrUnblocked(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions)
        {
            // A single call reports both blocking and unblocking. The direction is carried in the
            // request options, not in the method chosen.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UserSyncBlockedOrUnblockedAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> UserSyncBlockedOrUnblockedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The nullable bool is returned as-is.
            using (var _result = await operations.UserSyncBlockedOrUnblockedWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static SyncOperation UserSyncStarted(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions)
        {
            // Blocking form that reports a sync start and returns the operation record built from
            // the service response.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UserSyncStartedAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<Models.SyncOperation> UserSyncStartedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The returned SyncOperation comes from the response body, so a caller that needs the
            // service's own view of the started operation should use this value rather than the
            // options it sent.
            using (var _result = await operations.UserSyncStartedWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The body may be null if the service returns no content.
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static void UserSyncCompleted(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions)
        {
            // Returns nothing, so it reports completion without any result. UserSyncCompleted2
            // takes the same options and returns the operation instead.
            System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UserSyncCompletedAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task UserSyncCompletedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response is awaited but not disposed, and the body is never read.
            await operations.UserSyncCompletedWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false);
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static SyncOperation UserSyncCompleted2(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions)
        {
            // Blocking form of the completion report that returns a SyncOperation, unlike
            // UserSyncCompleted.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UserSyncCompleted2Async(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<Models.SyncOperation> UserSyncCompleted2Async(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncOperation requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Disposes the wrapper after taking the deserialized operation.
            using (var _result = await operations.UserSyncCompleted2WithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectGuid'>
            /// </param>
        public static System.Collections.Generic.IList<SyncOperation> GetActiveSyncOperations(this ISoapProdApiApp operations, string licenseGuid, string projectGuid)
        {
            // Blocking form that lists the active operations for one project within the license.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetActiveSyncOperationsAsync(licenseGuid, projectGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectGuid'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<System.Collections.Generic.IList<Models.SyncOperation>> GetActiveSyncOperationsAsync(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The list comes straight from the response body. It may be empty or null, and callers
            // should handle both.
            using (var _result = await operations.GetActiveSyncOperationsWithHttpMessagesAsync(licenseGuid, projectGuid, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectGuid'>
            /// </param>
        public static SyncIntent GetFirstInQueue(this ISoapProdApiApp operations, string licenseGuid, string projectGuid)
        {
            // Blocking form that returns the intent at the head of a project's queue.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetFirstInQueueAsync(licenseGuid, projectGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectGuid'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<Models.SyncIntent> GetFirstInQueueAsync(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The body may be null when nothing is queued for the project, so callers must check
            // for null before using it.
            using (var _result = await operations.GetFirstInQueueWithHttpMessagesAsync(licenseGuid, projectGuid, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? SetSyncIntentApproval(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions)
        {
            // Blocking form that sets approval for an intent. The approval state travels in the
            // request options.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SetSyncIntentApprovalAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> SetSyncIntentApprovalAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The nullable bool result is returned unchanged.
            using (var _result = await operations.SetSyncIntentApprovalWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? RescheduleSyncIntent(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsRescheduleSyncIntent requestOptions)
        {
            // Blocking form of reschedule. It takes the same options type as
            // RescheduleSyncIntentNow, and the method chosen decides which service call is made.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RescheduleSyncIntentAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> RescheduleSyncIntentAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsRescheduleSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns the service's nullable bool.
            using (var _result = await operations.RescheduleSyncIntentWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? RescheduleSyncIntentNow(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsRescheduleSyncIntent requestOptions)
        {
            // Blocking form that calls the service's "now" reschedule endpoint with the same
            // options.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RescheduleSyncIntentNowAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> RescheduleSyncIntentNowAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsRescheduleSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns the service's nullable bool.
            using (var _result = await operations.RescheduleSyncIntentNowWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? UpdateSyncIntent(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions)
        {
            // Blocking form of the intent update.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateSyncIntentAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> UpdateSyncIntentAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns the service's nullable bool.
            using (var _result = await operations.UpdateSyncIntentWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? UpdateIsUserSignedOut(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions)
        {
            // Blocking form that reports a user's signed-out state through intent options.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateIsUserSignedOutAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> UpdateIsUserSignedOutAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns the service's nullable bool.
            using (var _result = await operations.UpdateIsUserSignedOutWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectGuid'>
            /// </param>
        public static ProjectSyncStateSnapshot GetProjectSyncState(this ISoapProdApiApp operations, string licenseGuid, string projectGuid)
        {
            // Blocking form that reads the current sync state snapshot of a project.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectSyncStateAsync(licenseGuid, projectGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectGuid'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<Models.ProjectSyncStateSnapshot> GetProjectSyncStateAsync(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The snapshot is deserialized from the body before the wrapper is disposed, and it
            // may be null.
            using (var _result = await operations.GetProjectSyncStateWithHttpMessagesAsync(licenseGuid, projectGuid, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOption'>
            /// </param>
        public static ProjectSyncStateSnapshot GetProjectSyncStateRateLimited(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectSyncState requestOption)
        {
            // Rate-limited variant. The project and any other settings come in a single options
            // object, not a project id string.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectSyncStateRateLimitedAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOption'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<Models.ProjectSyncStateSnapshot> GetProjectSyncStateRateLimitedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectSyncState requestOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Sends to the rate-limited endpoint, and the service may reject calls that come too
            // often. Any error status surfaces as an exception thrown from this await.
            using (var _result = await operations.GetProjectSyncStateRateLimitedWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// </param>
            /// <param name='requestOption'>
            /// </param>
        public static bool? PreApprovalAccepted(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionSyncIntentApproval requestOption)
        {
            // Blocking form of pre-approval acceptance. It is keyed by the company license id, not
            // the user license id the other calls take.
            return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).PreApprovalAcceptedAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// </param>
            /// <param name='requestOption'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> PreApprovalAcceptedAsync(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionSyncIntentApproval requestOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns the service's nullable bool.
            using (var _result = await operations.PreApprovalAcceptedWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

    }
}
