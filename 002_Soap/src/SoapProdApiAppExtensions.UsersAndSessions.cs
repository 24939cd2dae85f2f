using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Soap.Models;

namespace Soap
{
    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// Gets the warning/errors from project logs.  
            /// </summary>
            /// <remarks>
            /// The attribute GuidResponse is often empty, except is it was a failed project creation/clone
            /// or deleting of a project, from which we can then return the Project GUID.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static IList<ActivityFeed> GetProjectWarnings(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectRelatedDetails requestOptions)
            {
                // The async call is started on the thread pool through TaskScheduler.Default
                // rather than awaited on the caller's thread. Its continuations then never need
                // the caller's synchronization context, which this method blocks on. From a UI or
                // add-in thread, calling the async form and blocking on it directly could
                // deadlock. Unwrap turns the Task<Task<T>> from StartNew into a task for the inner
                // result. GetAwaiter().GetResult() rethrows the service's HttpOperationException
                // or SerializationException as it is, not wrapped in an AggregateException. The
                // caller's thread stays blocked until the request finishes or fails.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectWarningsAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets the warning/errors from project logs.  
            /// </summary>
            /// <remarks>
            /// The attribute GuidResponse is often empty, except is it was a failed project creation/clone
            /// or deleting of a project, from which we can then return the Project GUID.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<IList<ActivityFeed>> GetProjectWarningsAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) keeps the continuation off the caller's context. The
                // blocking wrappers depend on this, and a caller that blocks on this task from a
                // UI thread does too. The null argument sends no custom request headers. The
                // cancellation token is passed through to the HTTP call, so cancelling surfaces as
                // a cancellation exception and not as a result.
                using (var _result = await operations.GetProjectWarningsWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The using block disposes the response wrapper, with its HTTP request and
                    // response messages, when the method returns. Body is read before that
                    // happens, so the deserialized object handed back stays usable after disposal.
                    // Keep any reads of headers or status inside this block, because they are gone
                    // afterwards.
                    return _result.Body;
                }
            }

            /// <remarks>
            /// Get user Information about a project.  
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static ProjectUserActivityOverview GetProjectUsersAtGlance(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectUsersAtGlance requestOptions)
            {
                // This is the same blocking pattern as the other wrappers. It runs on the thread
                // pool so the caller's context is never needed, and exceptions come out unwrapped.
                // The call cannot be cancelled.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectUsersAtGlanceAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// Get user Information about a project.  
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<ProjectUserActivityOverview> GetProjectUsersAtGlanceAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectUsersAtGlance requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The result may still be null if the service sends an empty body, so callers
                // should check it before use.
                using (var _result = await operations.GetProjectUsersAtGlanceWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The value is taken out before disposal, so it outlives the response.
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static ProjectUserLastUsedVersion GetProjectUsersLastUsedVersionInfo(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectUsersLastUsedVersionInfo requestOptions)
            {
                // This blocks the calling thread for the full round trip. Prefer the async form on
                // UI threads when you can, even though this wrapper avoids the context deadlock.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectUsersLastUsedVersionInfoAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<ProjectUserLastUsedVersion> GetProjectUsersLastUsedVersionInfoAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectUsersLastUsedVersionInfo requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The options object is sent as given, and this method adds no checks of its own.
                using (var _result = await operations.GetProjectUsersLastUsedVersionInfoWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static ProjectUserActivityOverview GetProjectUsersAtGlanceUserList(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceV2 requestOptions)
            {
                // This call and the next few return the same overview type for different option
                // shapes. Match the method to the request options type, not to the return type.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectUsersAtGlanceUserListAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<ProjectUserActivityOverview> GetProjectUsersAtGlanceUserListAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceV2 requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Failed status codes throw here, before Body is read, so no partial overview is
                // returned.
                using (var _result = await operations.GetProjectUsersAtGlanceUserListWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static ProjectUserActivityOverview GetProjectUsersAtGlanceSessionDetails(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceUserBasedData requestOptions)
            {
                // This blocking form cannot be cancelled, unlike the async one below.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectUsersAtGlanceSessionDetailsAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<ProjectUserActivityOverview> GetProjectUsersAtGlanceSessionDetailsAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceUserBasedData requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The per-user session request goes through the same disposal and context rules as
                // the other calls.
                using (var _result = await operations.GetProjectUsersAtGlanceSessionDetailsWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static ProjectUserActivityOverview GetProjectUserAtGlanceProperties(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceV2 requestOption)
            {
                // The parameter here is named requestOption, in the singular. Named-argument
                // callers must use that exact spelling.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectUserAtGlancePropertiesAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<ProjectUserActivityOverview> GetProjectUserAtGlancePropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceV2 requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The result is read inside the using block so it is taken before the response is
                // disposed.
                using (var _result = await operations.GetProjectUserAtGlancePropertiesWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static ProjectUserActivityOverview GetProjectUserAtGlanceCommands(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceV2 requestOption)
            {
                // This is the same thread-pool blocking wrapper, and exceptions propagate
                // unwrapped to the caller.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectUserAtGlanceCommandsAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<ProjectUserActivityOverview> GetProjectUserAtGlanceCommandsAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceV2 requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Only the body is returned, so status and headers are not available to callers of
                // this method.
                using (var _result = await operations.GetProjectUserAtGlanceCommandsWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static ProjectUserActivityOverview GetProjectUserAtGlanceRevitWarnings(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceV2 requestOption)
            {
                // This blocking wrapper uses the same thread-pool pattern as the others.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectUserAtGlanceRevitWarningsAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<ProjectUserActivityOverview> GetProjectUserAtGlanceRevitWarningsAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserAtGlanceV2 requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Failures surface as HttpOperationException or SerializationException from this
                // await.
                using (var _result = await operations.GetProjectUserAtGlanceRevitWarningsWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static IList<MultipleProjectUserActivityOverview> GetMultipleProjectsUserAtGlance(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectUsersAtGlance requestOptions)
            {
                // This returns one entry per project in a list. The list may be empty, and callers
                // should not assume any order beyond what the service sends.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetMultipleProjectsUserAtGlanceAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<IList<MultipleProjectUserActivityOverview>> GetMultipleProjectsUserAtGlanceAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectUsersAtGlance requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The list is deserialized before disposal, so it stays valid afterwards.
                using (var _result = await operations.GetMultipleProjectsUserAtGlanceWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static IList<MultipleProjectUserLastUsedVersion> GetMultipleProjectsUserLastUsedVersionsInfo(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectUsersLastUsedVersionInfo requestOptions)
            {
                // This is the blocking form of the multi-project version query.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetMultipleProjectsUserLastUsedVersionsInfoAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<IList<MultipleProjectUserLastUsedVersion>> GetMultipleProjectsUserLastUsedVersionsInfoAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectUsersLastUsedVersionInfo requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Only the body is handed back, and status details are dropped.
                using (var _result = await operations.GetMultipleProjectsUserLastUsedVersionsInfoWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static string LogNewProjectSession(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsLogProjectSession requestOptions)
            {
                // This returns the raw string body. The structured session object comes from
                // LogNewProjectSession2 instead.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogNewProjectSessionAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<string> LogNewProjectSessionAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsLogProjectSession requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The same options type is used as in LogNewProjectSession2, so the two differ
                // only in how the response is shaped.
                using (var _result = await operations.LogNewProjectSessionWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Log a new project session
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static ProjectSession LogNewProjectSession2(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsLogProjectSession requestOptions)
            {
                // This blocking wrapper cannot be cancelled. A slow logging call here holds the
                // calling thread until it completes.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogNewProjectSession2Async(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Log a new project session
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<ProjectSession> LogNewProjectSession2Async(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsLogProjectSession requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The ProjectSession is read before disposal.
                using (var _result = await operations.LogNewProjectSession2WithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static bool? LogEndOfRevitAndUserSession(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsEndRevitAndUserSession requestOptions)
            {
                // The result is a nullable bool. Callers must handle null as well as true and
                // false, and must not treat null as false without meaning to.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogEndOfRevitAndUserSessionAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<bool?> LogEndOfRevitAndUserSessionAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsEndRevitAndUserSession requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // A failed status throws rather than returning false, so false and null come only
                // from the body.
                using (var _result = await operations.LogEndOfRevitAndUserSessionWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static bool? LogEndOfProjectSession(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsEndProjectSession requestOptions)
            {
                // This is the blocking form of ending a project session, with the same nullable
                // result.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogEndOfProjectSessionAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<bool?> LogEndOfProjectSessionAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsEndProjectSession requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The nullable result is passed through without change.
                using (var _result = await operations.LogEndOfProjectSessionWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static bool? LogSingleSyncStat(this ISoapProdApiApp operations, string licenseGuid, RequestOptionLogSyncStat requestOptions)
            {
                // This blocking wrapper returns a nullable bool, and null must be handled.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogSingleSyncStatAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<bool?> LogSingleSyncStatAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionLogSyncStat requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Errors throw here; a body of false is a normal return.
                using (var _result = await operations.LogSingleSyncStatWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static ProjectSyncStat LogSingleSyncStat2(this ISoapProdApiApp operations, string licenseGuid, RequestOptionLogSyncStat requestOptions)
            {
                // This variant returns the stored sync stat object instead of a flag.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogSingleSyncStat2Async(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<ProjectSyncStat> LogSingleSyncStat2Async(this ISoapProdApiApp operations, string licenseGuid, RequestOptionLogSyncStat requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The object is read before the response is disposed.
                using (var _result = await operations.LogSingleSyncStat2WithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get all users.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<string> GetAllCompanyUsers(this ISoapProdApiApp operations, string licenseGuid)
            {
                // This takes no options object, only the licence GUID, and returns plain strings.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllCompanyUsersAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get all users.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<IList<string>> GetAllCompanyUsersAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // There is no options argument, so null here is the custom headers slot.
                using (var _result = await operations.GetAllCompanyUsersWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list may be empty when the licence has no users.
                    return _result.Body;
                }
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static PagedTokenResponseActivityFeed GetActivityFeedPaged(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetActivityFeed requestOptionsGetActivityFeed)
            {
                // This returns a single page. Callers page through the feed by sending the next
                // request with updated options.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetActivityFeedPagedAsync(licenseGuid, requestOptionsGetActivityFeed), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<PagedTokenResponseActivityFeed> GetActivityFeedPagedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetActivityFeed requestOptionsGetActivityFeed, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Each call fetches one page only, and no looping happens here.
                using (var _result = await operations.GetActivityFeedPagedWithHttpMessagesAsync(licenseGuid, requestOptionsGetActivityFeed, null, cancellationToken).ConfigureAwait(false))
                {
                    // The page is read before disposal, so its token and items stay usable.
                    return _result.Body;
                }
            }


            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// The license Glass GUID
            /// </param>
            public static PagedSearchResultActivityFeedSearchModel GetActivityFeedPaged3(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetActivityFeed requestOptionsGetActivityFeed)
            {
                // This call uses the same options type as GetActivityFeedPaged but returns a
                // search-result page shape. It blocks the caller on the thread pool the same way
                // and cannot be cancelled.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetActivityFeedPaged3Async(licenseGuid, requestOptionsGetActivityFeed), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
        
    }
}
