using Microsoft.Rest;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Soap
{
    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
        /// <summary>
        /// This route call Control_Trigger_After_Startup procedure
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='token'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<int?>SetupTriggersAfterStartupAsync(this ISoapProdApiApp operations, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) lets the rest of this method run on any thread, so it never
            // needs the caller's context. The blocking wrappers depend on this as well. The using
            // block disposes the HTTP response only after the return expression has read Body, so
            // the returned value is already in hand when disposal runs.
            using (var _result = await operations.SetupTriggersAfterStartupWithHttpMessagesAsync(token, null, cancellationToken).ConfigureAwait(false)) {
          // Body is already deserialized at this point. Returning it from inside the using block
          // is what keeps it readable after the response is disposed.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route call CleanUpOldIntentsBasedOnSessionAndHealthCheck procedure
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static IList<string> CleanUpOldIntentsBasedOnSessionAndHealthCheck(this ISoapProdApiApp operations)
        {
            // Starting the call on the default thread-pool scheduler keeps its continuations off
            // any synchronization context the caller holds, such as a UI thread. Blocking on that
            // context while the continuation waits for it would otherwise hang the call. Unwrap
            // turns the Task<Task<IList<string>>> that StartNew yields into the inner task.
            // GetAwaiter().GetResult() rethrows the first exception as itself rather than wrapped
            // in an AggregateException.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).CleanUpOldIntentsBasedOnSessionAndHealthCheckAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route call CleanUpOldIntentsBasedOnSessionAndHealthCheck procedure
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<string>>CleanUpOldIntentsBasedOnSessionAndHealthCheckAsync(this ISoapProdApiApp operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The null argument supplies no custom request headers. The returned list is whatever
            // the service sent back and may be null if the reply body is empty. Callers should not
            // assume an empty list in that case.
            using (var _result = await operations.CleanUpOldIntentsBasedOnSessionAndHealthCheckWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false)) {
          return _result.Body;
            }
        }

        /// <summary>
        /// This route call CleanUpOldIntentsBasedOnSessionCloseTime procedure
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static IList<string> CleanUpOldIntentsBasedOnSessionCloseTime(this ISoapProdApiApp operations)
        {
            // This uses the same blocking pattern as the other cleanup wrappers. The call runs
            // with CancellationToken.None, so once started it cannot be cancelled from here. A
            // caller that needs cancellation or a timeout must use the Async overload and pass its
            // own token.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).CleanUpOldIntentsBasedOnSessionCloseTimeAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route call CleanUpOldIntentsBasedOnSessionCloseTime procedure
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<string>>CleanUpOldIntentsBasedOnSessionCloseTimeAsync(this ISoapProdApiApp operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The null argument sends no custom headers, and the cancellation token is forwarded
            // so the request can be abandoned.
            using (var _result = await operations.CleanUpOldIntentsBasedOnSessionCloseTimeWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false)) {
          return _result.Body;
            }
        }

        /// <summary>
        /// This route call CleanUpOldIntentsIfSessionCloseTimeNotAvailable procedure
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static IList<string> CleanUpOldIntentsIfSessionCloseTimeNotAvailable(this ISoapProdApiApp operations)
        {
            // The blocking form uses the same scheduler and Unwrap pattern as the other cleanup
            // wrappers and cannot be cancelled.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).CleanUpOldIntentsIfSessionCloseTimeNotAvailableAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route call CleanUpOldIntentsIfSessionCloseTimeNotAvailable procedure
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<string>>CleanUpOldIntentsIfSessionCloseTimeNotAvailableAsync(this ISoapProdApiApp operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null body yields a null list, not an empty one.
            using (var _result = await operations.CleanUpOldIntentsIfSessionCloseTimeNotAvailableWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false)) {
          return _result.Body;
            }
        }

        /// <summary>
        /// This route call CleaUpOldFinishedSyncOperations procedure
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static IList<string> CleaUpOldFinishedSyncOperations(this ISoapProdApiApp operations)
        {
            // The method name is used exactly as the underlying operation spells it. Renaming it
            // here alone would break callers.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).CleaUpOldFinishedSyncOperationsAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route call CleaUpOldFinishedSyncOperations procedure
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<string>>CleaUpOldFinishedSyncOperationsAsync(this ISoapProdApiApp operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The returned strings are passed through from the service without any local
            // processing.
            using (var _result = await operations.CleaUpOldFinishedSyncOperationsWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false)) {
          return _result.Body;
            }
        }

        /// <summary>
        /// This route returns a list of sync intents from the cosmos DB
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectGuid'>
        /// </param>
        public static IList<SyncIntent>GetSyncIntentsFromCosmos(this ISoapProdApiApp operations, string licenseGuid, string projectGuid)
        {
            // The lambda passes the operations client through StartNew's state argument.
            // licenseGuid and projectGuid are still captured by closure, so the values used are
            // the ones held when the call is made. Both strings go to the service as they are,
            // with no local check for null or empty.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetSyncIntentsFromCosmosAsync(licenseGuid, projectGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route returns a list of sync intents from the cosmos DB
        /// </summary>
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
        public static async Task<IList<SyncIntent>>GetSyncIntentsFromCosmosAsync(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // An exception thrown by the HTTP layer or by deserialization leaves this method
            // before Body is read. In that case the using block still disposes the response.
            using (var _result = await operations.GetSyncIntentsFromCosmosWithHttpMessagesAsync(licenseGuid, projectGuid, null, cancellationToken).ConfigureAwait(false)) {
          return _result.Body;
            }
        }

        /// <summary>
        /// This route returns a list of sync operations from the cosmos DB
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectGuid'>
        /// </param>
        public static IList<SyncOperation>GetSyncOperationsFromCosmos(this ISoapProdApiApp operations, string licenseGuid, string projectGuid)
        {
            // The operation client is passed as StartNew state, and both GUID strings are captured
            // as given.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetSyncOperationsFromCosmosAsync(licenseGuid, projectGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route returns a list of sync operations from the cosmos DB
        /// </summary>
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
        public static async Task<IList<SyncOperation>>GetSyncOperationsFromCosmosAsync(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A failed request throws before Body is read, and the response is still disposed.
            using (var _result = await operations.GetSyncOperationsFromCosmosWithHttpMessagesAsync(licenseGuid, projectGuid, null, cancellationToken).ConfigureAwait(false)) {
          return _result.Body;
            }
        }

        /// <summary>
        /// This route update priority of backlog documents in cloud intent collection
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static bool?  UpdateIntentsPriority(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions)
        {
            // The blocking form returns null when the service sends no boolean. Treat null as "no
            // answer", which is distinct from false. Exceptions from the request arrive unwrapped
            // because GetResult is used instead of Result.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateIntentsPriorityAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route update priority of backlog documents in cloud intent collection
        /// </summary>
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
        public static async Task<bool?>UpdateIntentsPriorityAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSyncIntent requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // requestOptions is forwarded as given, and any check of its contents happens inside
            // the underlying call or on the service.
            using (var _result = await operations.UpdateIntentsPriorityWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false)) {
          // A null result means the reply carried no boolean.
          return _result.Body;
            }
        }

        /// <summary>
        /// This function returns server time in UTC in milliseconds
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static DateTime?  GetServerUTCTime(this ISoapProdApiApp operations)
        {
            // The result is nullable, so a missing or empty reply gives null rather than
            // DateTime.MinValue. Check for null before comparing it with local time.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetServerUTCTimeAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This function returns server time in UTC in milliseconds
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<DateTime?>GetServerUTCTimeAsync(this ISoapProdApiApp operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The value is read from the deserialized body. Its Kind follows the deserializer
            // settings of the underlying client rather than anything set here.
            using (var _result = await operations.GetServerUTCTimeWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false)) {
          // The server time is returned as deserialized, and null means the reply was empty.
          return _result.Body;
            }
        }

        /// <summary>
        /// This function returns if the API is available or not
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        public static bool?  IsAvailable(this ISoapProdApiApp operations)
        {
            // A failed request surfaces as an exception, not as false. A caller probing
            // availability must catch exceptions as well as test the returned value, and a null
            // return means the reply carried no value.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).IsAvailableAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This function returns if the API is available or not
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<bool?>IsAvailableAsync(this ISoapProdApiApp operations, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passing the token lets an availability probe be abandoned. The blocking IsAvailable
            // above always uses CancellationToken.None.
            using (var _result = await operations.IsAvailableWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false)) {
          // Null here is different from false and should be handled separately.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route add or update company's setting
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='isActive'>
        /// </param>
        /// <param name='superAdminToken'>
        /// </param>
        public static string AddOrUpdateCompany(this ISoapProdApiApp operations, string licenseGuid, bool isActive, string superAdminToken)
        {
            // isActive is a non-nullable bool, so the service always receives an explicit value.
            // There is no "leave unchanged" option. The string result is the raw reply body.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddOrUpdateCompanyAsync(licenseGuid, isActive, superAdminToken), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route add or update company's setting
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='isActive'>
        /// </param>
        /// <param name='superAdminToken'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<string>AddOrUpdateCompanyAsync(this ISoapProdApiApp operations, string licenseGuid, bool isActive, string superAdminToken, CancellationToken cancellationToken = default(CancellationToken))
        {
            // superAdminToken is forwarded unchanged with the other arguments. No local check is
            // made on whether it is empty.
            using (var _result = await operations.AddOrUpdateCompanyWithHttpMessagesAsync(licenseGuid, isActive, superAdminToken, null, cancellationToken).ConfigureAwait(false)) {
          // The raw string body is returned unchanged.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route update transactions and/or commands in workspace config document
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static int?  UpdateCompanyConfig2(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions)
        {
            // A null result means the reply held no integer, which is distinct from a count of
            // zero.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateCompanyConfig2Async(licenseGuid, workspaceGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route update transactions and/or commands in workspace config document
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<int?>UpdateCompanyConfig2Async(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // workspaceGuid and requestOptions go to the service unchanged. Whether an empty
            // workspaceGuid is accepted depends on the service route.
            using (var _result = await operations.UpdateCompanyConfig2WithHttpMessagesAsync(licenseGuid, workspaceGuid, requestOptions, null, cancellationToken).ConfigureAwait(false)) {
          // A null result means no integer came back.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route update list of available transactions or list of available commands per
        /// project based on master transactions or commands
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// Thsi parameter should be empty if you want to update behavior of all workspaces of
        /// company
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static UpdateCompanySummary  UpdateCompanyConfig3(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions)
        {
            // As the parameter comment states, an empty workspaceGuid targets every workspace of
            // the company. A wrong empty value therefore widens the update rather than failing.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateCompanyConfig3Async(licenseGuid, workspaceGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route update list of available transactions or list of available commands per
        /// project based on master transactions or commands
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// Thsi parameter should be empty if you want to update behavior of all workspaces of
        /// company
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<UpdateCompanySummary>UpdateCompanyConfig3Async(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The summary object is returned as deserialized and may be null if the body is empty.
            using (var _result = await operations.UpdateCompanyConfig3WithHttpMessagesAsync(licenseGuid, workspaceGuid, requestOptions, null, cancellationToken).ConfigureAwait(false)) {
          // The summary can be null when the reply body is empty.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route adds or updates default transactions
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// This parameter should be empty if you want to update behavior of all workspaces of
        /// company
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static UpdateCompanySummary  UpdateCompanyConfig4(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions)
        {
            // This blocks the calling thread until the remote update finishes. The default
            // scheduler keeps that from deadlocking on a context-bound caller, but the caller
            // still cannot cancel the call.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateCompanyConfig4Async(licenseGuid, workspaceGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route adds or updates default transactions
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// This parameter should be empty if you want to update behavior of all workspaces of
        /// company
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<UpdateCompanySummary>UpdateCompanyConfig4Async(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Because an empty workspaceGuid means all workspaces, the arguments are not altered
            // or defaulted here.
            using (var _result = await operations.UpdateCompanyConfig4WithHttpMessagesAsync(licenseGuid, workspaceGuid, requestOptions, null, cancellationToken).ConfigureAwait(false)) {
          // The summary is returned unmodified.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route adds or updates default transactions
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// This parameter should be empty if you want to update behavior of all workspaces of
        /// company
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static UpdateCompanySummary  UpdateCompanyConfig5(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions)
        {
            // This is the same blocking pattern as UpdateCompanyConfig4, with the same rule that
            // an empty workspaceGuid applies the change company-wide.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateCompanyConfig5Async(licenseGuid, workspaceGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route adds or updates default transactions
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// This parameter should be empty if you want to update behavior of all workspaces of
        /// company
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<UpdateCompanySummary>UpdateCompanyConfig5Async(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The result is returned as the service shaped it. Any merging or reporting of
            // per-workspace outcomes is not done on the client.
            using (var _result = await operations.UpdateCompanyConfig5WithHttpMessagesAsync(licenseGuid, workspaceGuid, requestOptions, null, cancellationToken).ConfigureAwait(false)) {
          // The summary is returned unmodified.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route returns default transactions and commands available
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        public static IList<WorkspaceTransactionInfo> GetDefaultTransactions(this ISoapProdApiApp operations, string licenseGuid)
        {
            // This read-only call is still run through the thread pool, so it is safe to block
            // from a UI thread. A null result means no body was returned.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetDefaultTransactionsAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route returns default transactions and commands available
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<WorkspaceTransactionInfo>>GetDefaultTransactionsAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only licenseGuid is sent. The list contents and their order come from the service.
            using (var _result = await operations.GetDefaultTransactionsWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false)) {
          // The list and its order are as received from the service.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route returns default master transactions and commands available
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        public static IList<ProjectTransaction>GetDefaultTransactions2(this ISoapProdApiApp operations, string licenseGuid)
        {
            // This returns ProjectTransaction items, whereas GetDefaultTransactions returns
            // WorkspaceTransactionInfo items. The two results are not interchangeable.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetDefaultTransactions2Async(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route returns default master transactions and commands available
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<ProjectTransaction>>GetDefaultTransactions2Async(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response is disposed after Body is read, and the list itself is not affected by
            // that disposal.
            using (var _result = await operations.GetDefaultTransactions2WithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false)) {
          // The list is returned as received.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route returns list of available transactions or list of available commands per
        /// project based on master transactions or commands
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        public static IList<MasterPostableCommandInfo>GetMasterPostableCommands(this ISoapProdApiApp operations, string licenseGuid)
        {
            // Exceptions from the request are rethrown as themselves, so handlers written for the
            // Async overload also work here.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetMasterPostableCommandsAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route returns list of available transactions or list of available commands per
        /// project based on master transactions or commands
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<MasterPostableCommandInfo>>GetMasterPostableCommandsAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only licenseGuid is sent, so the result is not narrowed to a project or workspace on
            // the client side.
            using (var _result = await operations.GetMasterPostableCommandsWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false)) {
          // The list is returned as received.
          return _result.Body;
            }
        }

        /// <summary>
        /// This method merges the default and the current company-level master postable commands
        /// list to show properly ordered
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        public static IList<MasterPostableCommandInfo>GetDefaultMasterPostableCommands(this ISoapProdApiApp operations, string licenseGuid)
        {
            // The merging and ordering described above happen in the remote call, not in this
            // wrapper. This method only blocks on the result.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetDefaultMasterPostableCommandsAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This method merges the default and the current company-level master postable commands
        /// list to show properly ordered
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<MasterPostableCommandInfo>>GetDefaultMasterPostableCommandsAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Because the merged order comes from the service, the returned list should not be
            // re-sorted if the order matters to the caller.
            using (var _result = await operations.GetDefaultMasterPostableCommandsWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false)) {
          // The merged list keeps the service's order.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route returns list of available transactions or list of available commands per
        /// project based on master transactions or commands
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        public static IList<MasterPostableCommandInfo>GetCompanyLevelMasterPostableCommands(this ISoapProdApiApp operations, string licenseGuid)
        {
            // This blocks like the other wrappers and cannot be cancelled. Use the Async overload
            // where cancellation is needed.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCompanyLevelMasterPostableCommandsAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// This route returns list of available transactions or list of available commands per
        /// project based on master transactions or commands
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<MasterPostableCommandInfo>>GetCompanyLevelMasterPostableCommandsAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The list holds the company-level entries as stored remotely, and a null result means
            // an empty reply body.
            using (var _result = await operations.GetCompanyLevelMasterPostableCommandsWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false)) {
          // The list is returned as received, and null means an empty reply.
          return _result.Body;
            }
        }

        /// <summary>
        /// This route updates list of available master transactions or list of available master
        /// commands on the company level
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='requestOptionsMasterPostableCommands'>
        /// </param>
        public static SaveMasterPostableCommandsSummary  SaveMasterPostableCommands(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsMasterPostableCommands requestOptionsMasterPostableCommands)
        {
            // The blocking save runs with CancellationToken.None. Once sent, the update cannot be
            // abandoned from here, and a failure arrives as the original exception from the async
            // call.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SaveMasterPostableCommandsAsync(licenseGuid, requestOptionsMasterPostableCommands), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }
    }
}
