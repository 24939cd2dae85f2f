namespace Soap
{
    using Microsoft.Rest;
    using Models;
    using System.Collections;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// Verify email code
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static Soap.Models.ResponseMFA VerifyEmailCode(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsMFAEmail requestOptions)
            {
                // The call runs on a thread-pool thread through TaskScheduler.Default, so the
                // async body never resumes on the caller's synchronization context. Blocking on
                // GetResult from a UI or host thread therefore cannot deadlock waiting for that
                // same thread. Unwrap turns the Task<Task<T>> from StartNew into the inner
                // Task<T>. GetAwaiter().GetResult() rethrows the original exception rather than an
                // AggregateException. The blocking form passes no token, so it cannot be cancelled
                // once started.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).VerifyEmailCodeAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Verify email code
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
            public static async Task<Soap.Models.ResponseMFA> VerifyEmailCodeAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsMFAEmail requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The null argument sends no custom request headers. ConfigureAwait(false) keeps
                // the continuation off the caller's context, which the blocking wrapper relies on
                // to avoid a deadlock.
                using (var _result = await operations.VerifyEmailCodeWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is read before the using block disposes the HTTP response. Only the
                    // deserialized object outlives the response.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get Guardian Latest Stable Version IFor Current Year
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static string GetLatestGuardianStableVersionInfo(this ISoapProdApiApp operations)
            {
                // This has the same thread-pool hop as the other blocking wrappers. This request
                // takes no licence or options, so only the client instance is passed as state.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetLatestGuardianStableVersionInfoAsync(), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get Guardian Latest Stable Version IFor Current Year
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<string> GetLatestGuardianStableVersionInfoAsync(this ISoapProdApiApp operations, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent. The awaited call never captures the caller's
                // context.
                using (var _result = await operations.GetLatestGuardianStableVersionInfoWithHttpMessagesAsync(null, cancellationToken).ConfigureAwait(false))
                {
                    // The string body is taken before the response is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update tag category color
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static int? UpdateCategoryColor(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelCategoryColor requestOptions)
            {
                // The client is passed as the StartNew state object and cast back inside the
                // lambda. The arguments are captured by the closure. Running on the default
                // scheduler keeps the blocking wait free of the caller's context.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateCategoryColorAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update tag category color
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
            public static async System.Threading.Tasks.Task<int?> UpdateCategoryColorAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelCategoryColor requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent. The token reaches the HTTP call, so cancelling it
                // aborts the request.
                using (var _result = await operations.UpdateCategoryColorWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The nullable int is the deserialized body. It is read before disposal
                    // releases the response.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update tag category name
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static int? UpdateCategoryName(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelCategoryName requestOptions)
            {
                // Blocking wrapper: hop to the thread pool, flatten the nested task, and rethrow
                // the unwrapped exception on failure.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateCategoryNameAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update tag category name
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
            public static async System.Threading.Tasks.Task<int?> UpdateCategoryNameAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelCategoryName requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) is required for the blocking wrapper above to stay
                // deadlock-free.
                using (var _result = await operations.UpdateCategoryNameWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read inside the using block, before the response is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update tag category description
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static int? UpdateCategoryDescription(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelCategoryDescription requestOptions)
            {
                // This follows the same blocking pattern. The wait cannot be cancelled because
                // CancellationToken.None is used.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateCategoryDescriptionAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update tag category description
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
            public static async System.Threading.Tasks.Task<int?> UpdateCategoryDescriptionAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelCategoryDescription requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent, and the continuation runs off the caller's context.
                using (var _result = await operations.UpdateCategoryDescriptionWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Add new category
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static Soap.Models.LabelCategory AddNewCategory(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions)
            {
                // Blocking wrapper for creating a category. It hops to the pool so that waiting
                // cannot deadlock a context-bound caller.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddNewCategoryAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Add new category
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
            public static async Task<Soap.Models.LabelCategory> AddNewCategoryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The created category is returned from the response body, and nothing else from
                // the response is kept.
                using (var _result = await operations.AddNewCategoryWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // Disposing the response after this return leaves the returned model usable.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get full label set
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static IList<Soap.Models.LabelCategory> GetFullLabelSet(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForGetFullLabelSet requestOptions)
            {
                // Blocking wrapper. Any failure surfaces as the original exception rather than an
                // AggregateException.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetFullLabelSetAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get full label set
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
            public static async Task<IList<Soap.Models.LabelCategory>> GetFullLabelSetAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForGetFullLabelSet requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The list comes straight from the body. No empty list is substituted here.
                using (var _result = await operations.GetFullLabelSetWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before disposal.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get GetLinkableCloudSharedParametersForCategory
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            public static IList<Soap.Models.CloudProperty> GetLinkableCloudSharedParametersForCategory(this ISoapProdApiApp operations, string licenseGuid)
            {
                // This request takes only the licence value, so no options object is forwarded.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetLinkableCloudSharedParametersForCategoryAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get GetLinkableCloudSharedParametersForCategory
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async Task<IList<Soap.Models.CloudProperty>> GetLinkableCloudSharedParametersForCategoryAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent, and the continuation runs off the caller's context.
                using (var _result = await operations.GetLinkableCloudSharedParametersForCategoryWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The deserialized list is returned as is.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Unlink category
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static int? UnlinkCategory(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions)
            {
                // This unlink call takes the same request options type as category creation.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UnlinkCategoryAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Unlink category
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
            public static async Task<int?> UnlinkCategoryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent. The token flows to the HTTP call.
                using (var _result = await operations.UnlinkCategoryWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Link category
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static int? LinkCategoryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions)
            {
                // This method blocks despite its name. It waits on LinkCategoryAsyncAsync through
                // the thread-pool hop.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LinkCategoryAsyncAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Link category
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
            public static async Task<int?> LinkCategoryAsyncAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The awaited call never resumes on the caller's context, so the blocking wrapper
                // above cannot deadlock.
                using (var _result = await operations.LinkCategoryAsyncWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before disposal.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get category with details
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static Soap.Models.LabelCategory GetCategoryWithDetailById(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForGetCategoryWithDetailById requestOptions)
            {
                // Blocking wrapper for the detail lookup, using the same deadlock-avoiding hop.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCategoryWithDetailByIdAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get category with details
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
            public static async Task<Soap.Models.LabelCategory> GetCategoryWithDetailByIdAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForGetCategoryWithDetailById requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent.
                using (var _result = await operations.GetCategoryWithDetailByIdWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The category model outlives the disposed response.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Get GetCloudSharedParametersForMappedTag
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static IList<Soap.Models.CloudProperty> GetCloudSharedParametersForMappedLabelCategory(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForGetCloudSharedParametersForMappedTag requestOptions)
            {
                // This blocks on the async form from a pool thread, so a context-bound caller
                // cannot deadlock.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCloudSharedParametersForMappedLabelCategoryAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Get GetCloudSharedParametersForMappedTag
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
            public static async Task<IList<Soap.Models.CloudProperty>> GetCloudSharedParametersForMappedLabelCategoryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForGetCloudSharedParametersForMappedTag requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent, and the continuation runs off the caller's context.
                using (var _result = await operations.GetCloudSharedParametersForMappedLabelCategoryWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is returned as deserialized, before disposal.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Add or remove label to multiple projects or groups
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static bool? AddOrRemoveLabelToMultipleProjectOrGroup(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSaveTagValuesForMultipleProjectsOrGroups requestOptions)
            {
                // Blocking wrapper. The nullable bool result is passed through unchanged.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddOrRemoveLabelToMultipleProjectOrGroupAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Add or remove label to multiple projects or groups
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
            public static async Task<bool?> AddOrRemoveLabelToMultipleProjectOrGroupAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsSaveTagValuesForMultipleProjectsOrGroups requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent. The token reaches the HTTP call.
                using (var _result = await operations.AddOrRemoveLabelToMultipleProjectOrGroupWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before the response is disposed.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Delete category by guid
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static bool? DeleteCategoryByGuid(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForDeleteCategory requestOptions)
            {
                // Blocking wrapper. It cannot be cancelled once started.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteCategoryByGuidAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Delete category by guid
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
            public static async Task<bool?> DeleteCategoryByGuidAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForDeleteCategory requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The continuation stays off the caller's context.
                using (var _result = await operations.DeleteCategoryByGuidWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The nullable bool body is returned before disposal.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Pause or start sync for given synced category
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static bool? PauseOrStartGivenLinkedCategorySync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionForSyncStatusOfCategory requestOptions)
            {
                // Blocking wrapper that uses the same thread-pool hop.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).PauseOrStartGivenLinkedCategorySyncAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Pause or start sync for given synced category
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
            public static async Task<bool?> PauseOrStartGivenLinkedCategorySyncAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionForSyncStatusOfCategory requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent.
                using (var _result = await operations.PauseOrStartGivenLinkedCategorySyncWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before disposal.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Include empty property for given category group or not
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static bool? IncludeNullValueOrNotForGivenLinkedCategory(this ISoapProdApiApp operations, string licenseGuid, RequestOptionForIncludeNullValueOrNotForCategory requestOptions)
            {
                // Blocking wrapper. The original exception is rethrown on failure.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).IncludeNullValueOrNotForGivenLinkedCategoryAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Include empty property for given category group or not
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
            public static async Task<bool?> IncludeNullValueOrNotForGivenLinkedCategoryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionForIncludeNullValueOrNotForCategory requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The continuation runs off the caller's context, which the wrapper above depends
                // on.
                using (var _result = await operations.IncludeNullValueOrNotForGivenLinkedCategoryWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before disposal.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update tag option color
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static int? UpdateLabelColor(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelColor requestOptions)
            {
                // Blocking wrapper for the option colour, using the same pattern as the category
                // colour call.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateLabelColorAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update tag option color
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
            public static async Task<int?> UpdateLabelColorAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelColor requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent.
                using (var _result = await operations.UpdateLabelColorWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before disposal.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update tag option name
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static int? UpdateLabelName(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelName requestOptions)
            {
                // Blocking wrapper using the thread-pool hop.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateLabelNameAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update tag option name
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
            public static async System.Threading.Tasks.Task<int?> UpdateLabelNameAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelName requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The continuation stays off the caller's context.
                using (var _result = await operations.UpdateLabelNameWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before disposal.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Update tag option
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static int? UpdateLabelDescription(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelDescription requestOptions)
            {
                // Blocking wrapper. It cannot be cancelled once started.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateLabelDescriptionAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Update tag option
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
            public static async System.Threading.Tasks.Task<int?> UpdateLabelDescriptionAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForLabelDescription requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent.
                using (var _result = await operations.UpdateLabelDescriptionWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body is read before disposal.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Add new tag option
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            public static Soap.Models.Label AddNewLabel(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabel requestOptions)
            {
                // Blocking wrapper for creating an option, using the same deadlock-avoiding hop.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddNewLabelAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Add new tag option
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
            public static async Task<Soap.Models.Label> AddNewLabelAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabel requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The created label is taken from the body, and the rest of the response is
                // dropped.
                using (var _result = await operations.AddNewLabelWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The returned model stays valid after the response is disposed.
                    return _result.Body;
                }
            }
    }
}
