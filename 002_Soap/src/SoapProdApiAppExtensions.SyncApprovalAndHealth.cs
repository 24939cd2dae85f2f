using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;

namespace Soap
{
    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? PreApprovalAccepted2(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionSyncIntentApproval requestOption)
            {
                // Run the async call on the thread pool through TaskScheduler.Default, not the
                // caller's context, then block on it. If the caller's context is single-threaded,
                // such as a UI thread, awaiting there while it is blocked would deadlock. Unwrap
                // turns the Task<Task<bool?>> from StartNew into a Task<bool?>.
                // GetAwaiter().GetResult() rethrows the original exception rather than wrapping it
                // in an AggregateException.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).PreApprovalAccepted2Async(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> PreApprovalAccepted2Async(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionSyncIntentApproval requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // ConfigureAwait(false) lets the rest of this method resume on any thread. This is
                // what keeps the blocking wrappers above from deadlocking. Null is passed for the
                // custom headers, so only the client's default headers are sent.
                using (var _result = await operations.PreApprovalAccepted2WithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is read inside the using block before the response is disposed. It is
                    // nullable, so callers must treat null as "no value returned", not as false.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? ReschedulePreApprovedIntent(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption)
            {
                // The operations instance goes in as the StartNew state argument and is cast back
                // inside the lambda. The other arguments are still captured by the closure.
                // CancellationToken.None means this blocking call cannot be cancelled once
                // started; use the Async overload to pass a token.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ReschedulePreApprovedIntentAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> ReschedulePreApprovedIntentAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The token given here is passed to the HTTP call. Cancelling it aborts the
                // request, and the awaiting caller sees an OperationCanceledException.
                using (var _result = await operations.ReschedulePreApprovedIntentWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returning from inside the using block still disposes the response wrapper
                    // once the value has been taken.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? ReschedulePreApprovedIntentOnServerTimeout(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption)
            {
                // Same blocking pattern as the other wrappers. The method name refers to a server
                // timeout, but this wrapper only forwards the same license and request option to
                // the async overload.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ReschedulePreApprovedIntentOnServerTimeoutAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> ReschedulePreApprovedIntentOnServerTimeoutAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Null custom headers and the caller's token are passed on unchanged.
                using (var _result = await operations.ReschedulePreApprovedIntentOnServerTimeoutWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns null when the service sends no boolean in the body.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? SetSyncIntentPreApproval(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionSyncIntentPreApproval requestOption)
            {
                // Blocks the calling thread until the request finishes. Calling it from a thread
                // that must stay responsive holds that thread for the full round trip.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SetSyncIntentPreApprovalAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> SetSyncIntentPreApprovalAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionSyncIntentPreApproval requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Awaited without capturing the context, so any thread may run the disposal and
                // return.
                using (var _result = await operations.SetSyncIntentPreApprovalWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable result; do not unwrap it with .Value unless a body is guaranteed.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? RemoveSyncIntentForInactiveProjectSession(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption)
            {
                // Sync wrapper; exceptions from the HTTP layer reach the caller unwrapped because
                // GetResult is used instead of Result.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RemoveSyncIntentForInactiveProjectSessionAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> RemoveSyncIntentForInactiveProjectSessionAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Forwards companyLicenseGuid and requestOption unchanged; no argument checks
                // happen in this wrapper.
                using (var _result = await operations.RemoveSyncIntentForInactiveProjectSessionWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable boolean from the response body.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? RemoveSyncOperationForInactiveProjectSession(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionsSyncOperation requestOption)
            {
                // Takes a RequestOptionsSyncOperation, unlike the intent removal above, which
                // takes RequestOptionsSyncIntent. Keep the two request types distinct when
                // calling.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RemoveSyncOperationForInactiveProjectSessionAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> RemoveSyncOperationForInactiveProjectSessionAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionsSyncOperation requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Null headers, caller token, and no context capture, as in every other async
                // overload here.
                using (var _result = await operations.RemoveSyncOperationForInactiveProjectSessionWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Null rather than false when no body is returned.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static System.Collections.Generic.IList<Soap.Models.SyncOperation> GetStaleSyncOperationEntries(this ISoapProdApiApp operations, string dataToken, string companyLicenseGuid)
            {
                // Argument order is dataToken first, then companyLicenseGuid, unlike the other
                // calls, which start with the license. Swapping them compiles, since both are
                // strings, but sends the wrong values.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetStaleSyncOperationEntriesAsync(dataToken, companyLicenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<System.Collections.Generic.IList<Soap.Models.SyncOperation>> GetStaleSyncOperationEntriesAsync(this ISoapProdApiApp operations, string dataToken, string companyLicenseGuid, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The argument order here must match the sync wrapper: dataToken, then
                // companyLicenseGuid.
                using (var _result = await operations.GetStaleSyncOperationEntriesWithHttpMessagesAsync(dataToken, companyLicenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is returned to the caller after the response is disposed. It may be
                    // null, so check for null before iterating.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? SyncOperationAlive(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncOperationIdentity identity)
            {
                // Blocking wrapper for the liveness check of one sync operation identified by the
                // identity model.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SyncOperationAliveAsync(licenseGuid, identity), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> SyncOperationAliveAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncOperationIdentity identity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The caller's token flows through, so a hung liveness check can be abandoned from
                // the async path only.
                using (var _result = await operations.SyncOperationAliveWithHttpMessagesAsync(licenseGuid, identity, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable; treat null as unknown rather than as not alive.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? RemoveStaleSyncOperation(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncOperationIdentity identity)
            {
                // Blocking wrapper; it cannot be cancelled because CancellationToken.None is
                // passed.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RemoveStaleSyncOperationAsync(licenseGuid, identity), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> RemoveStaleSyncOperationAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncOperationIdentity identity, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Forwards licenseGuid and identity unchanged.
                using (var _result = await operations.RemoveStaleSyncOperationWithHttpMessagesAsync(licenseGuid, identity, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable boolean result of the removal.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static System.DateTime? InitiateHealthCheck(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.HealthCheckTrail trail)
            {
                // Blocks on the async call that returns a DateTime? from the body.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).InitiateHealthCheckAsync(licenseGuid, trail), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<System.DateTime?> InitiateHealthCheckAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.HealthCheckTrail trail, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Null headers and the caller's token are passed through.
                using (var _result = await operations.InitiateHealthCheckWithHttpMessagesAsync(licenseGuid, trail, null, cancellationToken).ConfigureAwait(false))
                {
                    // The DateTime is whatever the deserializer produced from the body, and it is
                    // null when none is sent.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? RelayHealthStatus(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncIntent syncIntent)
            {
                // Blocking wrapper returning an int? status for the given sync intent.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RelayHealthStatusAsync(licenseGuid, syncIntent), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> RelayHealthStatusAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncIntent syncIntent, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The sync intent model is passed as-is to the HTTP layer.
                using (var _result = await operations.RelayHealthStatusWithHttpMessagesAsync(licenseGuid, syncIntent, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int; callers comparing status codes should handle null first.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? LogDiagnosticsForSyncingWithRevit(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForSyncingWithRevit requestOption)
            {
                // Blocking diagnostic logging call. Because it waits for the round trip, logging
                // from a busy thread delays that thread.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogDiagnosticsForSyncingWithRevitAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> LogDiagnosticsForSyncingWithRevitAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForSyncingWithRevit requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Forwards the diagnostic request option unchanged.
                using (var _result = await operations.LogDiagnosticsForSyncingWithRevitWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int from the body.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? LogProjectSessionIdNullForIntent(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsProjectSessionIdNullForIntent requestOption)
            {
                // Blocking wrapper for logging an intent whose project session id is null.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogProjectSessionIdNullForIntentAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> LogProjectSessionIdNullForIntentAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsProjectSessionIdNullForIntent requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Same forwarding and disposal pattern as the other async overloads.
                using (var _result = await operations.LogProjectSessionIdNullForIntentWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int result.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? LogDiagnosticsForErrorWhileSyncing(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForErrorWhileSyncing requestOption)
            {
                // Blocking wrapper for error diagnostics. Any exception from the HTTP call
                // surfaces here, so callers logging from a catch block can get a second exception.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogDiagnosticsForErrorWhileSyncingAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> LogDiagnosticsForErrorWhileSyncingAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForErrorWhileSyncing requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Forwards the request option with null headers.
                using (var _result = await operations.LogDiagnosticsForErrorWhileSyncingWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int result.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? LogDiagnosticsForErrorOnSyncButtonClick(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForErrorOnSyncButtonClick requestOption)
            {
                // Blocking wrapper for logging an error from the sync button click.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogDiagnosticsForErrorOnSyncButtonClickAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> LogDiagnosticsForErrorOnSyncButtonClickAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForErrorOnSyncButtonClick requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The caller's token flows to the request.
                using (var _result = await operations.LogDiagnosticsForErrorOnSyncButtonClickWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int result.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? ApproveNextIntent(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, string callerId)
            {
                // Three string arguments in the order licenseGuid, projectGuid, callerId. All are
                // strings, so a wrong order still compiles.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ApproveNextIntentAsync(licenseGuid, projectGuid, callerId), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> ApproveNextIntentAsync(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, string callerId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Keep this argument order identical to the sync wrapper.
                using (var _result = await operations.ApproveNextIntentWithHttpMessagesAsync(licenseGuid, projectGuid, callerId, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int result.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? ApproveNextIntent2(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncIntent syncIntent, string callerId)
            {
                // Variant that takes a SyncIntent model instead of a project guid; callerId stays
                // last.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ApproveNextIntent2Async(licenseGuid, syncIntent, callerId), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> ApproveNextIntent2Async(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncIntent syncIntent, string callerId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Forwards licenseGuid, syncIntent and callerId in that order.
                using (var _result = await operations.ApproveNextIntent2WithHttpMessagesAsync(licenseGuid, syncIntent, callerId, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int result.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static string ApproveNextIntentNudgeFromClient(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncIntent syncIntent, string callerId)
            {
                // Returns a string rather than an int, unlike the other approve calls.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ApproveNextIntentNudgeFromClientAsync(licenseGuid, syncIntent, callerId), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<string> ApproveNextIntentNudgeFromClientAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncIntent syncIntent, string callerId, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Same forwarding pattern; the string body is returned as deserialized.
                using (var _result = await operations.ApproveNextIntentNudgeFromClientWithHttpMessagesAsync(licenseGuid, syncIntent, callerId, null, cancellationToken).ConfigureAwait(false))
                {
                    // Can be null when no body is sent.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? PickNextIntentOnScheduledTime(this ISoapProdApiApp operations, string licenseGuid, string projectGuid)
            {
                // Blocking wrapper taking a license and a project guid.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).PickNextIntentOnScheduledTimeAsync(licenseGuid, projectGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> PickNextIntentOnScheduledTimeAsync(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Null headers and the caller's token are passed through.
                using (var _result = await operations.PickNextIntentOnScheduledTimeWithHttpMessagesAsync(licenseGuid, projectGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int result.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? PickNextIntentOnScheduledTime2(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncIntentWrapper syncIntentWrapper)
            {
                // Variant taking a SyncIntentWrapper instead of a project guid.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).PickNextIntentOnScheduledTime2Async(licenseGuid, syncIntentWrapper), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> PickNextIntentOnScheduledTime2Async(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.SyncIntentWrapper syncIntentWrapper, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Forwards the wrapper model unchanged.
                using (var _result = await operations.PickNextIntentOnScheduledTime2WithHttpMessagesAsync(licenseGuid, syncIntentWrapper, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int result.
                    return _result.Body;
                }
            }
    
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static int? SetupTriggersAfterStartup(this ISoapProdApiApp operations, string token)
            {
                // Blocking wrapper for the startup trigger setup. It takes only a token, with no
                // license guid.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SetupTriggersAfterStartupAsync(token), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    }
}
