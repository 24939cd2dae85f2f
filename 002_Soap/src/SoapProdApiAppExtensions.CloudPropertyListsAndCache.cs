using Soap.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
            /// GetCloudPropertyChangesetsPagedV2FromSearchIndex
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
            /// Request options for getting cloud property changesets.
            /// </param>
            public static CustomPagedSearchResultCloudPropertyChangesetV2SearchModel GetCloudPropertyChangesetsPagedV2FromSearchIndex(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetCloudPropertyChangesetV2Data requestOptions, string workspaceGuid = default(string))
            {
                // The blocking wrapper starts the async call on TaskScheduler.Default, so the
                // request and its continuations run on a thread-pool thread and never on the
                // caller's synchronization context. Waiting with GetResult on a UI thread that
                // owns a context would otherwise deadlock: the continuation would wait for the
                // thread that is itself blocked waiting. StartNew returns Task<Task<T>> here
                // because the lambda returns a task, so Unwrap is required. Without it, GetResult
                // would return the inner task and not the response model. GetAwaiter().GetResult()
                // rethrows the original exception rather than an AggregateException, so callers
                // see the same exception types as the async overload. The client is passed as the
                // state argument and cast back inside the lambda. CancellationToken.None means a
                // blocking call cannot be cancelled once it has started.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudPropertyChangesetsPagedV2FromSearchIndexAsync(licenseGuid, requestOptions, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetCloudPropertyChangesetsPagedV2FromSearchIndex
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
            /// Request options for getting cloud property changesets.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<CustomPagedSearchResultCloudPropertyChangesetV2SearchModel> GetCloudPropertyChangesetsPagedV2FromSearchIndexAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetCloudPropertyChangesetV2Data requestOptions, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) stops the continuation from posting back to the caller's
                // context. This is what lets the blocking overload wait on this task without
                // deadlocking. Passing null for the custom headers sends only the headers the
                // generated client adds itself. The using block disposes the HTTP response wrapper
                // and its request and response messages once the body has been read.
                using (var _result = await operations.GetCloudPropertyChangesetsPagedV2FromSearchIndexWithHttpMessagesAsync(licenseGuid, requestOptions, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is the deserialized model and stays usable after the response wrapper
                    // is disposed. It reflects whatever the service returned, so callers must
                    // handle a missing or empty page.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets the line pattern Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionGetLinePatterns'>
            /// Request options for getting Cloud line patterns.
            /// </param>
            public static CustomPagedSearchResultCloudProperty GetCloudLinePatternPaged(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetLinePatterns requestOptionGetLinePatterns, string workspaceGuid = default(string))
            {
                // This follows the same sync-over-async shape as the changeset wrapper. It runs on
                // the default scheduler to avoid a context deadlock, unwraps the nested task, and
                // rethrows the first exception directly. It cannot be cancelled. Callers that need
                // cancellation or a timeout must use GetCloudLinePatternPagedAsync.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudLinePatternPagedAsync(licenseGuid, requestOptionGetLinePatterns, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets the line pattern Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionGetLinePatterns'>
            /// Request options for getting Cloud line patterns.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<CustomPagedSearchResultCloudProperty> GetCloudLinePatternPagedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetLinePatterns requestOptionGetLinePatterns, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The await resumes without the caller's context, and the blocking overload relies
                // on that. The null argument means no custom request headers are sent.
                using (var _result = await operations.GetCloudLinePatternPagedWithHttpMessagesAsync(licenseGuid, requestOptionGetLinePatterns, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The paged line pattern result is returned after the response wrapper is
                    // disposed. Only the deserialized body leaves this method, so HTTP status and
                    // headers are not visible to callers.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets the system family type Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionGetSystemFamilyTypes'>
            /// Request options for getting Cloud system types.
            /// </param>
            public static PagedTokenResponseCloudProperty GetCloudSystemFamilyTypePaged(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetSystemFamilyTypes requestOptionGetSystemFamilyTypes, string workspaceGuid = default(string))
            {
                // The call blocks until the system family type page arrives and cannot be
                // cancelled. It runs on TaskScheduler.Default so that waiting here from a thread
                // with a synchronization context does not deadlock. Unwrap turns the Task<Task<T>>
                // from StartNew into the inner result task.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudSystemFamilyTypePagedAsync(licenseGuid, requestOptionGetSystemFamilyTypes, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets the system family type Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionGetSystemFamilyTypes'>
            /// Request options for getting Cloud system types.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<PagedTokenResponseCloudProperty> GetCloudSystemFamilyTypePagedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetSystemFamilyTypes requestOptionGetSystemFamilyTypes, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) keeps the continuation off the caller's context. No custom
                // headers are sent, and the response wrapper is disposed when the using block
                // ends.
                using (var _result = await operations.GetCloudSystemFamilyTypePagedWithHttpMessagesAsync(licenseGuid, requestOptionGetSystemFamilyTypes, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Only the token-paged body is returned, so any paging token in it must be
                    // read from the model.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets the line style Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionsGetLineStyles'>
            /// Request options for getting Cloud line styles.
            /// </param>
            public static PagedTokenResponseCloudProperty GetCloudLineStylesPaged(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetLineStyles requestOptionsGetLineStyles, string workspaceGuid = default(string))
            {
                // This is a blocking wrapper for line styles with the same pattern and no
                // cancellation. Exceptions from the async call come out unwrapped because
                // GetAwaiter().GetResult() is used rather than Result or Wait().
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudLineStylesPagedAsync(licenseGuid, requestOptionsGetLineStyles, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets the line style Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionsGetLineStyles'>
            /// Request options for getting Cloud line styles.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<PagedTokenResponseCloudProperty> GetCloudLineStylesPagedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetLineStyles requestOptionsGetLineStyles, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The continuation does not capture the caller's context, which keeps the blocking
                // overload free of deadlocks. The cancellation token is passed through to the HTTP
                // call.
                using (var _result = await operations.GetCloudLineStylesPagedWithHttpMessagesAsync(licenseGuid, requestOptionsGetLineStyles, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is returned after the response wrapper has been disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets the view filter Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionsGetViewFilters'>
            /// Request options for getting Cloud view filters.
            /// </param>
            public static PagedTokenResponseCloudProperty GetCloudViewFiltersPaged(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetViewFilters requestOptionsGetViewFilters, string workspaceGuid = default(string))
            {
                // This is a blocking wrapper for view filters. The work is scheduled on the thread
                // pool so a caller on a context-bound thread can wait safely. The result is
                // unwrapped to reach the inner task, and the call cannot be cancelled.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudViewFiltersPagedAsync(licenseGuid, requestOptionsGetViewFilters, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets the view filter Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionsGetViewFilters'>
            /// Request options for getting Cloud view filters.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<PagedTokenResponseCloudProperty> GetCloudViewFiltersPagedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetViewFilters requestOptionsGetViewFilters, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) applies here for the same reason as in the other async
                // overloads. The null headers argument adds nothing to the request.
                using (var _result = await operations.GetCloudViewFiltersPagedWithHttpMessagesAsync(licenseGuid, requestOptionsGetViewFilters, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The caller receives only the deserialized page, not the HTTP response
                    // details.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets the Shared parameter type Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionsGetSharedParameters'>
            /// Request options for getting Cloud shared parameters.
            /// </param>
            public static PagedTokenResponseCloudProperty GetCloudSharedParametersPaged(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetSharedParameters requestOptionsGetSharedParameters, string workspaceGuid = default(string))
            {
                // This is a blocking wrapper for shared parameters and behaves like the other
                // blocking overloads. It uses the default scheduler, Unwrap, an unwrapped
                // exception and no cancellation.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudSharedParametersPagedAsync(licenseGuid, requestOptionsGetSharedParameters, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets the Shared parameter type Cloud properties paged.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionsGetSharedParameters'>
            /// Request options for getting Cloud shared parameters.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<PagedTokenResponseCloudProperty> GetCloudSharedParametersPagedAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetSharedParameters requestOptionsGetSharedParameters, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The continuation runs without the caller's context, and the cancellation token
                // reaches the HTTP call.
                using (var _result = await operations.GetCloudSharedParametersPagedWithHttpMessagesAsync(licenseGuid, requestOptionsGetSharedParameters, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is returned after disposal of the response wrapper.
                    return _result.Body;
                }
            }

            /// <summary>
            /// GetConsumedCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyGuid'>
            /// Consumer Cloud property ShortId Guid
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database (AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            public static IList<CloudProperty> GetConsumedCloudProperties(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // This blocks until the list arrives. The token and both Guids are forwarded
                // unchanged, and an omitted workspaceGuid stays null. It runs on the default
                // scheduler so that waiting here from a context-bound thread does not deadlock.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetConsumedCloudPropertiesAsync(licenseGuid, cloudPropertyGuid, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetConsumedCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyGuid'>
            /// Consumer Cloud property ShortId Guid
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database (AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetConsumedCloudPropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) avoids resuming on the caller's context. No custom headers
                // are added.
                using (var _result = await operations.GetConsumedCloudPropertiesWithHttpMessagesAsync(licenseGuid, cloudPropertyGuid, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is the deserialized body and stays valid after the response is
                    // disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// GetConsumerCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyGuid'>
            /// Consumed Cloud property ShortId Guid
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database (AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            public static IList<CloudProperty> GetConsumerCloudProperties(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // This blocking counterpart of GetConsumerCloudPropertiesAsync cannot be
                // cancelled. Unwrap is needed because the lambda itself returns a task.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetConsumerCloudPropertiesAsync(licenseGuid, cloudPropertyGuid, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetConsumerCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyGuid'>
            /// Consumed Cloud property ShortId Guid
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database (AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<CloudProperty>> GetConsumerCloudPropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The await does not capture the caller's context, and the response wrapper is
                // disposed after the body is read.
                using (var _result = await operations.GetConsumerCloudPropertiesWithHttpMessagesAsync(licenseGuid, cloudPropertyGuid, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Only the deserialized list is returned.
                    return _result.Body;
                }
            }

            /// <summary>
            /// GetSystemFamilyKindListHavingCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database(AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            public static IList<string> GetSystemFamilyKindListHavingCloudProperties(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // This blocks on the async call through the thread pool to avoid a deadlock on the
                // caller's synchronization context. Exceptions surface unwrapped.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetSystemFamilyKindListHavingCloudPropertiesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetSystemFamilyKindListHavingCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database(AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<string>> GetSystemFamilyKindListHavingCloudPropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) applies here, and null means no extra headers are sent.
                using (var _result = await operations.GetSystemFamilyKindListHavingCloudPropertiesWithHttpMessagesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The string list comes from the response body.
                    return _result.Body;
                }
            }

            /// <summary>
            /// GetPropertyTypeListHavingCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database(AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            public static IList<string> GetPropertyTypeListHavingCloudProperties(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // This is a blocking wrapper with no cancellation, scheduled on
                // TaskScheduler.Default.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetPropertyTypeListHavingCloudPropertiesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetPropertyTypeListHavingCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database(AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<string>> GetPropertyTypeListHavingCloudPropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The continuation runs off the caller's context.
                using (var _result = await operations.GetPropertyTypeListHavingCloudPropertiesWithHttpMessagesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The string list is returned after the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// GetFillPatternTypeListHavingCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database(AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            public static IList<string> GetFillPatternTypeListHavingCloudProperties(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // This is a blocking wrapper with the same deadlock-avoiding pattern. The nested
                // task is unwrapped before its result is taken.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetFillPatternTypeListHavingCloudPropertiesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetFillPatternTypeListHavingCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database(AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<string>> GetFillPatternTypeListHavingCloudPropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) applies here, and no custom headers are sent.
                using (var _result = await operations.GetFillPatternTypeListHavingCloudPropertiesWithHttpMessagesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Only the body list is returned.
                    return _result.Body;
                }
            }

            /// <summary>
            /// GetSharedParameterDataTypeListHavingCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database(AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            public static IList<string> GetSharedParameterDataTypeListHavingCloudProperties(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string))
            {
                // This blocks on the async call through the thread pool and cannot be cancelled.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetSharedParameterDataTypeListHavingCloudPropertiesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetSharedParameterDataTypeListHavingCloudProperties
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Guid from a specific subscription associated with a Project
            /// </param>
            /// <param name='cloudPropertyAccessToken'>
            /// Access token to access Cloud property database(AccessToken)
            /// </param>
            /// <param name='workspaceGuid'>
            /// Use this to scope the query to a specific workspace (guid string)
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<string>> GetSharedParameterDataTypeListHavingCloudPropertiesAsync(this ISoapProdApiApp operations, string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The await does not return to the caller's context.
                using (var _result = await operations.GetSharedParameterDataTypeListHavingCloudPropertiesWithHttpMessagesAsync(licenseGuid, cloudPropertyAccessToken, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body list is returned after the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// RegenerateInMemoryState
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? RegenerateInMemoryState(this ISoapProdApiApp operations, string dataToken, string companyLicenseGuid, string projectGuid)
            {
                // The result is a nullable bool, so the blocking call can return null as well as
                // true or false. Callers must not treat null as false without deciding to.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RegenerateInMemoryStateAsync(dataToken, companyLicenseGuid, projectGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// RegenerateInMemoryState
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<bool?> RegenerateInMemoryStateAsync(this ISoapProdApiApp operations, string dataToken, string companyLicenseGuid, string projectGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) applies here, and the token, license and project values
                // are passed through unchanged.
                using (var _result = await operations.RegenerateInMemoryStateWithHttpMessagesAsync(dataToken, companyLicenseGuid, projectGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The nullable body is returned as deserialized.
                    return _result.Body;
                }
            }

            /// <summary>
            /// GetSyncStateSnapshot
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<ProjectSyncStateSnapshot> GetSyncStateSnapshot(this ISoapProdApiApp operations, string dataToken, string companyLicenseGuid)
            {
                // This blocks until the snapshot list arrives and cannot be cancelled.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetSyncStateSnapshotAsync(dataToken, companyLicenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// GetSyncStateSnapshot
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<ProjectSyncStateSnapshot>> GetSyncStateSnapshotAsync(this ISoapProdApiApp operations, string dataToken, string companyLicenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The continuation does not capture the caller's context, and no custom headers
                // are sent.
                using (var _result = await operations.GetSyncStateSnapshotWithHttpMessagesAsync(dataToken, companyLicenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The snapshot list is returned after the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// DeleteSyncState
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static bool? DeleteSyncState(this ISoapProdApiApp operations, string dataToken, string companyLicenseGuid, string projectGuids)
            {
                // projectGuids is a single string forwarded as is. Any list format inside it is
                // not built or checked here. The call blocks and cannot be cancelled.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteSyncStateAsync(dataToken, companyLicenseGuid, projectGuids), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// DeleteSyncState
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<bool?> DeleteSyncStateAsync(this ISoapProdApiApp operations, string dataToken, string companyLicenseGuid, string projectGuids, CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) applies here, and the response wrapper is disposed once
                // the body is read.
                using (var _result = await operations.DeleteSyncStateWithHttpMessagesAsync(dataToken, companyLicenseGuid, projectGuids, null, cancellationToken).ConfigureAwait(false))
                {
                    // The nullable bool body is returned, so null is a possible outcome.
                    return _result.Body;
                }
            }

            /// <summary>
            /// ClearPersistentCache
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static string ClearPersistentCache(this ISoapProdApiApp operations, string stcMaintenanceToken)
            {
                // This is a blocking maintenance call with no cancellation. Once started, it runs
                // until the service responds or the HTTP client fails.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ClearPersistentCacheAsync(stcMaintenanceToken), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// ClearPersistentCache
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<string> ClearPersistentCacheAsync(this ISoapProdApiApp operations, string stcMaintenanceToken, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The continuation does not capture the caller's context, and the maintenance
                // token is forwarded unchanged.
                using (var _result = await operations.ClearPersistentCacheWithHttpMessagesAsync(stcMaintenanceToken, null, cancellationToken).ConfigureAwait(false))
                {
                    // The string body is returned as deserialized.
                    return _result.Body;
                }
            }

            /// <summary>
            /// RegeneratePersistentCacheFromCosmos
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static string RegeneratePersistentCacheFromCosmos(this ISoapProdApiApp operations, string stcMaintenanceToken)
            {
                // This blocks until the regeneration request returns. It uses the same thread-pool
                // scheduling and unwrapping as the other blocking overloads.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RegeneratePersistentCacheFromCosmosAsync(stcMaintenanceToken), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// RegeneratePersistentCacheFromCosmos
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<string> RegeneratePersistentCacheFromCosmosAsync(this ISoapProdApiApp operations, string stcMaintenanceToken, CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) applies here, and no custom headers are sent.
                using (var _result = await operations.RegeneratePersistentCacheFromCosmosWithHttpMessagesAsync(stcMaintenanceToken, null, cancellationToken).ConfigureAwait(false))
                {
                    // The string body is returned after the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// RegeneratePersistentCacheFromCosmosWithTriggers
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static string RegeneratePersistentCacheFromCosmosWithTriggers(this ISoapProdApiApp operations, string stcMaintenanceToken)
            {
                // This is a blocking wrapper with no cancellation, scheduled on
                // TaskScheduler.Default.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RegeneratePersistentCacheFromCosmosWithTriggersAsync(stcMaintenanceToken), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// RegeneratePersistentCacheFromCosmosWithTriggers
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<string> RegeneratePersistentCacheFromCosmosWithTriggersAsync(this ISoapProdApiApp operations, string stcMaintenanceToken, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The await resumes off the caller's context, and the cancellation token reaches
                // the HTTP call.
                using (var _result = await operations.RegeneratePersistentCacheFromCosmosWithTriggersWithHttpMessagesAsync(stcMaintenanceToken, null, cancellationToken).ConfigureAwait(false))
                {
                    // Only the string body is returned to the caller.
                    return _result.Body;
                }
            }

    }
}
