using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;

namespace Soap
{
    using Models;

    public static partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// Save master postable commands (enable, or disable). Cmds are [0:Purge, 1:EnvLookup, 2:UserLookup,
            /// 3:ChangeMarks, 4:Archive, 5:Export, 7:CustCollect, 8:StarWarn].
            /// </summary>
            /// <remarks>
            /// Save master postable commands (enable, or disable). Cmds are [0:Purge, 1:EnvLookup, 2:UserLookup,
            /// 3:ChangeMarks, 4:Archive, 5:Export, 7:CustCollect, 8:StarWarn].
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsMasterPostableCommands'>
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
            public static async Task<Soap.Models.SaveMasterPostableCommandsSummary> SaveMasterPostableCommandsAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsMasterPostableCommands requestOptionsMasterPostableCommands, CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) lets the continuation run on any thread, so the UI context
                // is not needed to finish the call. The null argument means no custom request
                // headers are sent.
                using (var _result = await operations.SaveMasterPostableCommandsWithHttpMessagesAsync(licenseGuid, requestOptionsMasterPostableCommands, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is deserialized before this point, so it stays valid after the using
                    // block disposes the response wrapper and its HTTP request and response
                    // messages.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Response type for GetMasterWarningList
            /// </summary>
            /// <remarks>
            /// Operation to retrieve all active Master Warning.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static IList<Soap.Models.MasterWarningInfo> GetMasterWarningList(this ISoapProdApiApp operations, string licenseGuid)
            {
                // The sync wrappers all follow this pattern. StartNew with TaskScheduler.Default
                // runs the async call on a thread-pool thread, so its awaits never try to resume
                // on the caller's SynchronizationContext. Without this, blocking a WPF or Revit UI
                // thread on GetResult could deadlock while the continuation waits for that same
                // thread. Unwrap turns the Task<Task<T>> into Task<T>, and
                // GetAwaiter().GetResult() rethrows the original HttpOperationException or
                // SerializationException rather than an AggregateException.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetMasterWarningListAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Response type for GetMasterWarningList
            /// </summary>
            /// <remarks>
            /// Operation to retrieve all active Master Warning.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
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
            public static async Task<IList<Soap.Models.MasterWarningInfo>> GetMasterWarningListAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Cancelling the token stops the HTTP call and faults the awaited task; the caller
                // then sees that cancellation exception rather than a body.
                using (var _result = await operations.GetMasterWarningListWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is returned as deserialized, and a missing body is not replaced
                    // with an empty list here.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Response type for GetDefaultMasterWarningList
            /// </summary>
            /// <remarks>
            /// Operation to retrieve default Master Warning.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static IList<Soap.Models.MasterWarningInfo> GetDefaultMasterWarningList(this ISoapProdApiApp operations, string licenseGuid)
            {
                // This blocks the calling thread until the request and deserialization finish. It
                // passes CancellationToken.None, so the sync form cannot be cancelled; use the
                // Async overload when cancellation or a responsive UI matters.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetDefaultMasterWarningListAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Response type for GetDefaultMasterWarningList
            /// </summary>
            /// <remarks>
            /// Operation to retrieve default Master Warning.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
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
            public static async Task<IList<Soap.Models.MasterWarningInfo>> GetDefaultMasterWarningListAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The default-list operation is separate from the active-list operation above,
                // though both return the same element type.
                using (var _result = await operations.GetDefaultMasterWarningListWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before disposal, so the returned list stays valid after the
                    // response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Response type for GetBasicCacheData.
            /// </summary>
            /// <remarks>
            /// Operation to retrieve basic cache data.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='includeSharedParameterTransitiveMappings'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.BasicCacheData GetBasicCacheData(this ISoapProdApiApp operations, string licenseGuid, bool? includeSharedParameterTransitiveMappings = default(bool?))
            {
                // operations is passed as the state object and cast back inside the lambda, so the
                // lambda does not capture it. licenseGuid and the optional flag are still captured
                // by the lambda, and a null flag is forwarded unchanged.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetBasicCacheDataAsync(licenseGuid, includeSharedParameterTransitiveMappings), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Response type for GetBasicCacheData.
            /// </summary>
            /// <remarks>
            /// Operation to retrieve basic cache data.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='includeSharedParameterTransitiveMappings'>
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
            public static async Task<Soap.Models.BasicCacheData> GetBasicCacheDataAsync(this ISoapProdApiApp operations, string licenseGuid, bool? includeSharedParameterTransitiveMappings = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
            {
                // The nullable flag goes to the HTTP layer as given. Leaving it at its default
                // passes null rather than false.
                using (var _result = await operations.GetBasicCacheDataWithHttpMessagesAsync(licenseGuid, includeSharedParameterTransitiveMappings, null, cancellationToken).ConfigureAwait(false))
                {
                    // The deserialized cache object is returned as is.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Response type for GetBasicCacheData2.
            /// </summary>
            /// <remarks>
            /// Operation to retrieve basic cache data with request options.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionBasicCacheData'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.BasicCacheData GetBasicCacheData2(this ISoapProdApiApp operations, Soap.Models.RequestOptionBasicCacheData requestOptionBasicCacheData)
            {
                // The same thread-pool hop applies here. Any exception from the request surfaces
                // synchronously to the caller through GetResult, with its original type and stack.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetBasicCacheData2Async(requestOptionBasicCacheData), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Response type for GetBasicCacheData2.
            /// </summary>
            /// <remarks>
            /// Operation to retrieve basic cache data with request options.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionBasicCacheData'>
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
            public static async Task<Soap.Models.BasicCacheData> GetBasicCacheData2Async(this ISoapProdApiApp operations, Soap.Models.RequestOptionBasicCacheData requestOptionBasicCacheData, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The request options object is passed through unchanged. No copy is made here, so
                // later changes by the caller before the request is serialized are not guarded
                // against.
                using (var _result = await operations.GetBasicCacheData2WithHttpMessagesAsync(requestOptionBasicCacheData, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Response type for GetBasicCacheData3.
            /// </summary>
            /// <remarks>
            /// Operation to retrieve basic cache data with request options.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionBasicCacheData'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.BasicCacheData GetBasicCacheData3(this ISoapProdApiApp operations, Soap.Models.RequestOptionBasicCacheData requestOptionBasicCacheData)
            {
                // This wrapper has the same shape as GetBasicCacheData2 but calls the version 3
                // operation. The two are not interchangeable even though they take the same
                // options type.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetBasicCacheData3Async(requestOptionBasicCacheData), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Response type for GetBasicCacheData3.
            /// </summary>
            /// <remarks>
            /// Operation to retrieve basic cache data with request options.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptionBasicCacheData'>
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
            public static async Task<Soap.Models.BasicCacheData> GetBasicCacheData3Async(this ISoapProdApiApp operations, Soap.Models.RequestOptionBasicCacheData requestOptionBasicCacheData, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Disposal through using releases the underlying HttpResponseMessage even when the
                // caller only wants the body, and it also runs if deserialization threw.
                using (var _result = await operations.GetBasicCacheData3WithHttpMessagesAsync(requestOptionBasicCacheData, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Response type for RefreshBasicCacheData.
            /// </summary>
            /// <remarks>
            /// Operation to generate fresh basic cache data.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.BasicCacheData RefreshBasicCacheData(this ISoapProdApiApp operations, Soap.Models.RequestOptionsRefreshBasicCacheData requestOptions)
            {
                // Blocking here ties up both the caller's thread and, briefly, a thread-pool
                // thread. Repeated calls from a loop should prefer the Async overload.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RefreshBasicCacheDataAsync(requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Response type for RefreshBasicCacheData.
            /// </summary>
            /// <remarks>
            /// Operation to generate fresh basic cache data.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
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
            public static async Task<Soap.Models.BasicCacheData> RefreshBasicCacheDataAsync(this ISoapProdApiApp operations, Soap.Models.RequestOptionsRefreshBasicCacheData requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The response body is returned as given; this method adds no null check or
                // validation.
                using (var _result = await operations.RefreshBasicCacheDataWithHttpMessagesAsync(requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Handle admin changes.
            /// </summary>
            /// <remarks>
            /// Handle admin changes.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static int? HandleAdminChanges(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsAdminChanges requestOptions)
            {
                // The result is an int?. A response that yields no value reaches the caller as
                // null, so callers must not assume a number.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).HandleAdminChangesAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Handle admin changes.
            /// </summary>
            /// <remarks>
            /// Handle admin changes.
            /// </remarks>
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
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<int?> HandleAdminChangesAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsAdminChanges requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The nullable int body is returned directly, so a null result is passed straight
                // on to the caller.
                using (var _result = await operations.HandleAdminChangesWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Retrieves the message based on the guid
            /// </summary>
            /// <remarks>
            /// Retrieves the message based on the guid
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='guid'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static string GetRTFMessageFromGUID(this ISoapProdApiApp operations, string licenseGuid, string guid)
            {
                // Both GUID strings are forwarded as plain strings. No format check happens in
                // this wrapper, so a malformed value only fails at the server or HTTP layer.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetRTFMessageFromGUIDAsync(licenseGuid, guid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Retrieves the message based on the guid
            /// </summary>
            /// <remarks>
            /// Retrieves the message based on the guid
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='guid'>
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
            public static async Task<string> GetRTFMessageFromGUIDAsync(this ISoapProdApiApp operations, string licenseGuid, string guid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The body is the message as a string and is returned without parsing. Any RTF
                // handling is left to the caller.
                using (var _result = await operations.GetRTFMessageFromGUIDWithHttpMessagesAsync(licenseGuid, guid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The string body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Refresh company info.
            /// </summary>
            /// <remarks>
            /// Refresh company info.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static bool? RefreshCompanyInfo(this ISoapProdApiApp operations, string licenseGuid)
            {
                // The result is a bool?. Callers should treat null as distinct from false rather
                // than using ?? false without thought.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RefreshCompanyInfoAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Refresh company info.
            /// </summary>
            /// <remarks>
            /// Refresh company info.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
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
            public static async Task<bool?> RefreshCompanyInfoAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The nullable bool body is returned as received.
                using (var _result = await operations.RefreshCompanyInfoWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Retrieves Activity Feed data specific to Dashboard functionality
            /// </summary>
            /// <remarks>
            /// Operation to retrieve activity feed data specific to the dashboard
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='reqPara'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.PagedSearchResultActivityFeedSearchModel GetActivityFeedDataForDashboard(this ISoapProdApiApp operations, Soap.Models.GetActivityFeedReqParam reqPara)
            {
                // The paged result is returned as one object. Fetching further pages means calling
                // again with different request parameters.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetActivityFeedDataForDashboardAsync(reqPara), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Retrieves Activity Feed data specific to Dashboard functionality
            /// </summary>
            /// <remarks>
            /// Operation to retrieve activity feed data specific to the dashboard
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='reqPara'>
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
            public static async Task<Soap.Models.PagedSearchResultActivityFeedSearchModel> GetActivityFeedDataForDashboardAsync(this ISoapProdApiApp operations, Soap.Models.GetActivityFeedReqParam reqPara, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The paging fields inside reqPara decide which slice the server returns; this
                // wrapper does not alter them.
                using (var _result = await operations.GetActivityFeedDataForDashboardWithHttpMessagesAsync(reqPara, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Request the server to get a set of project Feed info items for the desktop tile
            /// page in descending order of LastModifiedDate
            /// </summary>
            /// <remarks>
            /// Request the server to get a set of project Feed info items for the desktop tile
            /// page in descending order of LastModifiedDate
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// </param>
            /// <param name='requestOption'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.PagedSearchResultProjectFeedInfo GetProjectsFeedPaged2ForDashboard(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionGetPagedProjectFeed requestOption)
            {
                // The company license GUID is passed separately from the paging options. Both
                // travel with the request and neither is checked here.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectsFeedPaged2ForDashboardAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Request the server to get a set of project Feed info items for the desktop tile
            /// page in descending order of LastModifiedDate
            /// </summary>
            /// <remarks>
            /// Request the server to get a set of project Feed info items for the desktop tile
            /// page in descending order of LastModifiedDate
            /// </remarks>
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
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<Soap.Models.PagedSearchResultProjectFeedInfo> GetProjectsFeedPaged2ForDashboardAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionGetPagedProjectFeed requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Ordering is applied by the server, not by this method, so the returned list is
                // not re-sorted on the client.
                using (var _result = await operations.GetProjectsFeedPaged2ForDashboardWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Request the server to get a list of project groups (less static project info)
            /// </summary>
            /// <remarks>
            /// Request the server to get a list of project groups (less static project info)
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// </param>
            /// <param name='showArchiveProject'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static IList<Soap.Models.ProjectFeedInfo> GetAllProjectGroupsForDashboard(this ISoapProdApiApp operations, string companyLicenseGuid, bool showArchiveProject)
            {
                // showArchiveProject is a plain bool, not a bool?, so the caller must always
                // choose whether archived projects are included.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllProjectGroupsForDashboardAsync(companyLicenseGuid, showArchiveProject), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Request the server to get a list of project groups (less static project info)
            /// </summary>
            /// <remarks>
            /// Request the server to get a list of project groups (less static project info)
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// </param>
            /// <param name='showArchiveProject'>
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
            public static async Task<IList<Soap.Models.ProjectFeedInfo>> GetAllProjectGroupsForDashboardAsync(this ISoapProdApiApp operations, string companyLicenseGuid, bool showArchiveProject, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The list body may be returned as deserialized. No empty list is substituted here
                // when the body is null.
                using (var _result = await operations.GetAllProjectGroupsForDashboardWithHttpMessagesAsync(companyLicenseGuid, showArchiveProject, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Request the server to get a list of users
            /// </summary>
            /// <remarks>
            /// Request the server to get a list of users
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOption'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.CompanyUsersList GetAllCompanyUsersForDashboard(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionGetPagedUsers requestOption)
            {
                // The user list comes back in a CompanyUsersList wrapper rather than a bare IList,
                // unlike the warning list calls.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllCompanyUsersForDashboardAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Request the server to get a list of users
            /// </summary>
            /// <remarks>
            /// Request the server to get a list of users
            /// </remarks>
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
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<Soap.Models.CompanyUsersList> GetAllCompanyUsersForDashboardAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionGetPagedUsers requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The paging options are forwarded untouched, and the response wrapper is disposed
                // once the body has been taken.
                using (var _result = await operations.GetAllCompanyUsersForDashboardWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Grant data access for the given user and company.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Optional.
            /// </param>
            /// <param name='requestOptions'>
            /// Optional.
            /// </param>
            public static Soap.Models.ExternalDataAccessUserInfo EnableDataAccessForCompanyWithOptions(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsEnableDataAccess requestOptions)
            {
                // Unlike most wrappers in this class, this one has no documented exception list,
                // but it uses the same blocking path. HTTP and deserialization errors still
                // surface from GetResult.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).EnableDataAccessForCompanyWithOptionsAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Grant data access for the given user and company.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Optional.
            /// </param>
            /// <param name='requestOptions'>
            /// Optional.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<Soap.Models.ExternalDataAccessUserInfo> EnableDataAccessForCompanyWithOptionsAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsEnableDataAccess requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // This sends the options-object variant of the enable call. The parameter-list
                // variant below calls a different operation.
                using (var _result = await operations.EnableDataAccessForCompanyWithOptionsWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Response type requested from the server
            /// </summary>
            /// <remarks>
            /// Operation to set permissions for the given user and company, will create the user
            /// if not already there.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='userName'>
            /// </param>
            /// <param name='companyName'>
            /// </param>
            /// <param name='dataAccessToken'>
            /// </param>
            /// <param name='userExists'>
            /// Optional.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.ExternalDataAccessUserInfo EnableDataAccessForCompany(this ISoapProdApiApp operations, string licenseGuid, string userName, string companyName, string dataAccessToken, bool? userExists = default(bool?))
            {
                // userExists is optional, and leaving it out passes null. Every other argument,
                // including the data access token, is captured by the lambda and forwarded as
                // given.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).EnableDataAccessForCompanyAsync(licenseGuid, userName, companyName, dataAccessToken, userExists), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Response type requested from the server
            /// </summary>
            /// <remarks>
            /// Operation to set permissions for the given user and company, will create the user
            /// if not already there.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='userName'>
            /// </param>
            /// <param name='companyName'>
            /// </param>
            /// <param name='dataAccessToken'>
            /// </param>
            /// <param name='userExists'>
            /// Optional.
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
            public static async Task<Soap.Models.ExternalDataAccessUserInfo> EnableDataAccessForCompanyAsync(this ISoapProdApiApp operations, string licenseGuid, string userName, string companyName, string dataAccessToken, bool? userExists = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
            {
                // All five values go to the HTTP layer in this order. Swapping userName and
                // companyName would compile, since both are strings, but would send the wrong
                // request.
                using (var _result = await operations.EnableDataAccessForCompanyWithHttpMessagesAsync(licenseGuid, userName, companyName, dataAccessToken, userExists, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Response type requested from the server
            /// </summary>
            /// <remarks>
            /// Operation to reset password for the given user and company, can only be used if
            /// company and user already has an access.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='userName'>
            /// </param>
            /// <param name='externalDataAccessUserInfo'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.ExternalDataAccessUserInfo ResetDataAccessPasswordForCompany(this ISoapProdApiApp operations, string licenseGuid, string userName, Soap.Models.ExternalDataAccessUserInfo externalDataAccessUserInfo)
            {
                // The existing user info object is sent as the request payload, and a new
                // ExternalDataAccessUserInfo is returned. The caller should use the returned
                // object rather than expect the argument to be updated.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ResetDataAccessPasswordForCompanyAsync(licenseGuid, userName, externalDataAccessUserInfo), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Response type requested from the server
            /// </summary>
            /// <remarks>
            /// Operation to reset password for the given user and company, can only be used if
            /// company and user already has an access.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='userName'>
            /// </param>
            /// <param name='externalDataAccessUserInfo'>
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
            public static async Task<Soap.Models.ExternalDataAccessUserInfo> ResetDataAccessPasswordForCompanyAsync(this ISoapProdApiApp operations, string licenseGuid, string userName, Soap.Models.ExternalDataAccessUserInfo externalDataAccessUserInfo, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The returned body is a separate deserialized object, not the
                // externalDataAccessUserInfo argument.
                using (var _result = await operations.ResetDataAccessPasswordForCompanyWithHttpMessagesAsync(licenseGuid, userName, externalDataAccessUserInfo, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Check to see if new data is available or not
            /// </summary>
            /// <remarks>
            /// Check to see if new data is available or not
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static bool? GetIsDataAvailableFlagValue(this ISoapProdApiApp operations, string licenseGuid)
            {
                // This is a nullable flag, so three outcomes are possible: true, false or null. A
                // polling caller should decide how to treat null.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetIsDataAvailableFlagValueAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Check to see if new data is available or not
            /// </summary>
            /// <remarks>
            /// Check to see if new data is available or not
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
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
            public static async Task<bool?> GetIsDataAvailableFlagValueAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The flag is read once per call; this method does no caching or retrying.
                using (var _result = await operations.GetIsDataAvailableFlagValueWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get DES Token.
            /// </summary>
            /// <remarks>
            /// Get DES Token.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='options'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.DESToken GetDESToken(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetDESToken options)
            {
                // The options object is forwarded without inspection. The returned token object is
                // whatever the server sent, deserialized into DESToken.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetDESTokenAsync(licenseGuid, options), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get DES Token.
            /// </summary>
            /// <remarks>
            /// Get DES Token.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='options'>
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
            public static async Task<Soap.Models.DESToken> GetDESTokenAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetDESToken options, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The token body is read before the response wrapper is disposed, so the returned
                // object remains usable afterwards.
                using (var _result = await operations.GetDESTokenWithHttpMessagesAsync(licenseGuid, options, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Response type requested from the server
            /// </summary>
            /// <remarks>
            /// Operation to trigger a RVTMFA verification email to user
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static Soap.Models.ResponseMFA SendVerificationEmail(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsMFAEmail requestOptions)
            {
                // Calling this sync form blocks until the server answers. A call that is repeated
                // or times out may still have triggered an e-mail, because nothing here tracks
                // whether one was sent.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SendVerificationEmailAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Response type requested from the server
            /// </summary>
            /// <remarks>
            /// Operation to trigger a RVTMFA verification email to user
            /// </remarks>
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
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<Soap.Models.ResponseMFA> SendVerificationEmailAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsMFAEmail requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The ResponseMFA body is returned as deserialized; interpreting its contents is
                // up to the caller.
                using (var _result = await operations.SendVerificationEmailWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response wrapper is disposed.
                    return _result.Body;
                }
            }
    }
}
