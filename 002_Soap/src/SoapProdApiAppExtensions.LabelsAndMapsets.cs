using Microsoft.Rest;
using Soap;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
namespace Soap
{
    using Models;

    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// Necessary for the Bulk add function in the Dynamo environment  
            /// </summary>
            /// <remarks>
            /// Used on DLLs connecting from Dynamo to Backendless  - Called by
            /// Guardian_1 only
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static IList<int?> AddNewLabelBulk(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabelBulk requestOptions)
        {
            // The blocking form starts the awaitable call on the thread pool through
            // TaskScheduler.Default and then waits for it. If the caller has a synchronization
            // context, such as a Revit or other UI thread, the HTTP continuations therefore never
            // need that blocked thread, so waiting here cannot deadlock on it. Unwrap turns the
            // Task<Task<T>> from StartNew into the inner request task. GetAwaiter().GetResult()
            // rethrows the request's own exception rather than wrapping it in an
            // AggregateException. The client is passed as the state argument and cast back inside
            // the lambda. CancellationToken.None means this form cannot be cancelled once the
            // request has started.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddNewLabelBulkAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Necessary for the Bulk add function in the Dynamo environment  
        /// </summary>
        /// <remarks>
        /// Used on DLLs connecting from Dynamo to Backendless  - Called by
        /// Guardian_1 only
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
        public static async System.Threading.Tasks.Task<IList<int?>> AddNewLabelBulkAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForAddNewLabelBulk requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) lets the rest of this method run on any thread, which the
            // blocking wrapper depends on. Null is passed for the custom headers, so only the
            // client's default headers go out with the request.
            using (var _result = await operations.AddNewLabelBulkWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The deserialized body is returned from inside the using block. Disposing the
                // response releases the HTTP request and response messages, but the returned
                // object stays usable. An empty or null body comes back to the caller as null,
                // with no exception raised here.
                return _result.Body;
            }
        }

            /// <remarks>
            /// Used by Utilities
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? DeleteLabelByGuid(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForDeleteLabel requestOptions)
        {
            // Same blocking pattern as AddNewLabelBulk. A failed request surfaces as the original
            // exception type, and the null result of the nullable bool passes through unchanged.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteLabelByGuidAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Used by Utilities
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
        public static async System.Threading.Tasks.Task<bool?> DeleteLabelByGuidAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForDeleteLabel requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Headers and cancellation are handled the same way as in AddNewLabelBulkAsync. The
            // cancellation token is the only way to abandon this request once it has started.
            using (var _result = await operations.DeleteLabelByGuidWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The nullable bool is handed back as received. Callers must treat null as a third
                // outcome, distinct from false.
                return _result.Body;
            }
        }

            /// <remarks>
            /// Used by Admin Dashboard from Revit and Utilities
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? DeleteLabelsByGuid(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForDeleteLabels requestOptions)
        {
            // Blocking wrapper for the multi-label delete. It waits on a pool thread so that
            // callers on the Revit thread do not deadlock.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteLabelsByGuidAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Used by Admin Dashboard from Revit and Utilities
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
        public static async System.Threading.Tasks.Task<bool?> DeleteLabelsByGuidAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForDeleteLabels requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // One request carries all the labels described by the request options. The outcome is
            // a single nullable bool, not one result per label.
            using (var _result = await operations.DeleteLabelsByGuidWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // Null, true and false are passed to the caller without interpretation.
                return _result.Body;
            }
        }

            /// <remarks>
            /// Used by Admin Dashboard from Revit
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? MoveLabelToAnotherCategory(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForMoveLabelToAnotherCategory requestOptions)
        {
            // Same sync-over-async shape as the other blocking methods. It cannot be cancelled
            // because CancellationToken.None is used.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).MoveLabelToAnotherCategoryAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Used by Admin Dashboard from Revit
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
        public static async System.Threading.Tasks.Task<bool?> MoveLabelToAnotherCategoryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForMoveLabelToAnotherCategory requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps this continuation off the caller's context. This is
            // required for the blocking form above to wait without a deadlock.
            using (var _result = await operations.MoveLabelToAnotherCategoryWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The response is disposed after its body is read. A null body yields null.
                return _result.Body;
            }
        }

            /// <remarks>
            /// Used by Admin Dashboard from Revit and Utilities
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static bool? MoveLabelsToAnotherCategory(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForMoveLabelsToAnotherCategory requestOptions)
        {
            // Blocking form of the multi-label move. Exceptions from the request are rethrown as
            // they are, not wrapped.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).MoveLabelsToAnotherCategoryAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Used by Admin Dashboard from Revit and Utilities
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
        public static async System.Threading.Tasks.Task<bool?> MoveLabelsToAnotherCategoryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsForMoveLabelsToAnotherCategory requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // All labels named in the request options are sent in this one call.
            using (var _result = await operations.MoveLabelsToAnotherCategoryWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The nullable result is returned as received from the service.
                return _result.Body;
            }
        }

            /// <remarks>
            /// Only used by helper actions
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='dataAccessToken'>
            /// </param>
        public static void TogglePauseMaintenance(this ISoapProdApiApp operations, string dataAccessToken)
        {
            // The Task returned by StartNew is unwrapped and waited on even though there is no
            // result. Without GetResult, the call would return before the toggle finished and any
            // failure would go unobserved.
            Task.Factory.StartNew(s => ((ISoapProdApiApp)s).TogglePauseMaintenanceAsync(dataAccessToken), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Only used by helper actions
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='dataAccessToken'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task TogglePauseMaintenanceAsync(this ISoapProdApiApp operations, string dataAccessToken, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response is awaited but neither read nor disposed here, and nothing comes back
            // to the caller. Only an exception from the request tells the caller that the toggle
            // failed.
            await operations.TogglePauseMaintenanceWithHttpMessagesAsync(dataAccessToken, null, cancellationToken).ConfigureAwait(false);
        }

            /// <remarks>
            /// Used by Admin Dashboard from Revit
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='dataAccessToken'>
            /// </param>
        public static string ResetWarningModeToMonitorToAllExistingProjectConfigs(this ISoapProdApiApp operations, string dataAccessToken)
        {
            // Blocking wrapper that returns the service's string reply unchanged. It waits on a
            // pool thread for the same deadlock reason as the other wrappers.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ResetWarningModeToMonitorToAllExistingProjectConfigsAsync(dataAccessToken), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Used by Admin Dashboard from Revit
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='dataAccessToken'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<string> ResetWarningModeToMonitorToAllExistingProjectConfigsAsync(this ISoapProdApiApp operations, string dataAccessToken, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the data access token is sent. The call covers all existing project configs, so
            // there is no per-project argument.
            using (var _result = await operations.ResetWarningModeToMonitorToAllExistingProjectConfigsWithHttpMessagesAsync(dataAccessToken, null, cancellationToken).ConfigureAwait(false))
            {
                // The string body is returned as received. It may be null if the service returned
                // no content.
                return _result.Body;
            }
        }

            /// <remarks>
            /// Used by Admin Dashboard from Revit
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='dataAccessToken'>
            /// </param>
        public static string ResetWarningModeToMonitorToAllExistingProjectSettings(this ISoapProdApiApp operations, string dataAccessToken)
        {
            // Same pattern as the project-configs reset, but it targets the project-settings
            // route.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ResetWarningModeToMonitorToAllExistingProjectSettingsAsync(dataAccessToken), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Used by Admin Dashboard from Revit
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='dataAccessToken'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<string> ResetWarningModeToMonitorToAllExistingProjectSettingsAsync(this ISoapProdApiApp operations, string dataAccessToken, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response is disposed once its string body has been taken.
            using (var _result = await operations.ResetWarningModeToMonitorToAllExistingProjectSettingsWithHttpMessagesAsync(dataAccessToken, null, cancellationToken).ConfigureAwait(false))
            {
                // The string is passed through without parsing.
                return _result.Body;
            }
        }

            /// <summary>
            /// Important : This is the route that is used by the addin that triggers the mapping of a project. There is another similar saving route named "SaveMappingInfoOfProject."
            /// The execution of this route is performed separately from the other one. When you are planning changes to one of these routes, but not the other, please be mindful of this.
            /// </summary>
            /// <remarks>
            /// Used by Gateway_2/CoreFunctions/MappingFunctionsFromSQLSwitch.cs  
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectCookie'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static int? AddMappingForProject2(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, RequestOptionsAddMappingForProject requestOptions)
        {
            // Blocking form of the add-in mapping route. It sends the license GUID, the project
            // cookie and the options in one request, and waits on a pool thread.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddMappingForProject2Async(licenseGuid, projectCookie, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Important : This is the route that is used by the addin that triggers the mapping of a project. There is another similar saving route named "SaveMappingInfoOfProject."
        /// The execution of this route is performed separately from the other one. When you are planning changes to one of these routes, but not the other, please be mindful of this.
        /// </summary>
        /// <remarks>
        /// Used by Gateway_2/CoreFunctions/MappingFunctionsFromSQLSwitch.cs  
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<int?> AddMappingForProject2Async(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, RequestOptionsAddMappingForProject requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null is passed for the custom headers. The caller's token can cancel the request
            // while it is in flight.
            using (var _result = await operations.AddMappingForProject2WithHttpMessagesAsync(licenseGuid, projectCookie, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The nullable int comes back from the service. Null means the body held no value.
                return _result.Body;
            }
        }

            /// <remarks>
            /// Used by Utilities
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='mapsetId'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static int? AddMappingToMapset(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, int mapsetId, RequestOptionsAddMappingForProject requestOptions)
        {
            // mapsetId is a plain int and is always sent. The other arguments are captured by the
            // lambda, and only the client travels as the state argument.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddMappingToMapsetAsync(licenseGuid, workspaceGuid, mapsetId, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Used by Utilities
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='mapsetId'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<int?> AddMappingToMapsetAsync(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, int mapsetId, RequestOptionsAddMappingForProject requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The workspace GUID, mapset id and options are forwarded in the same order as the
            // parameters.
            using (var _result = await operations.AddMappingToMapsetWithHttpMessagesAsync(licenseGuid, workspaceGuid, mapsetId, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The nullable int result is returned as is.
                return _result.Body;
            }
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// For project mappings the parameter "workspaceGuId" must contain the
            /// modelGuid as a value.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='mapsetId'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static IList<MappingInfo> AddOrUpdateMappingToMapset(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, int mapsetId, RequestOptionsAddMappingForProject requestOptions)
        {
            // Blocking wrapper. For project mappings, workspaceGuid must hold the modelGuid, as
            // the remarks state. This method does not check it.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddOrUpdateMappingToMapsetAsync(licenseGuid, workspaceGuid, mapsetId, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// For project mappings the parameter "workspaceGuId" must contain the
            /// modelGuid as a value.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='mapsetId'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<IList<MappingInfo>> AddOrUpdateMappingToMapsetAsync(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, int mapsetId, RequestOptionsAddMappingForProject requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The arguments are passed unchanged, so a workspaceGuid in the wrong form reaches the
            // service as it is.
            using (var _result = await operations.AddOrUpdateMappingToMapsetWithHttpMessagesAsync(licenseGuid, workspaceGuid, mapsetId, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The list of MappingInfo is returned as deserialized. It may be null or empty.
                return _result.Body;
            }
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// This method will return all mapsets - excepting the ones assigned to
            /// phase 1.35 Editor users  
            /// 
            /// WARNING: These can become very heavy, mainly when returning history and
            /// project mapping! Use with caution
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='includeProjectMapping'>
            /// </param>
            /// <param name='includeFamilyMapping'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='includeSharedParameterTransitiveMappings'>
            /// </param>
        public static IList<MappingSet> GetAllMapsetsWithDetailsWithHistory(this ISoapProdApiApp operations, string licenseGuid, bool includeProjectMapping, bool includeFamilyMapping, string workspaceGuid = default(string), bool? includeSharedParameterTransitiveMappings = default(bool?))
        {
            // Blocking wrapper around a potentially heavy request. Because CancellationToken.None
            // is used, a slow response cannot be abandoned. Use the awaitable form with a token
            // when that matters.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllMapsetsWithDetailsWithHistoryAsync(licenseGuid, includeProjectMapping, includeFamilyMapping, workspaceGuid, includeSharedParameterTransitiveMappings), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// This method will return all mapsets - excepting the ones assigned to
            /// phase 1.35 Editor users  
            /// 
            /// WARNING: These can become very heavy, mainly when returning history and
            /// project mapping! Use with caution
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='includeProjectMapping'>
            /// </param>
            /// <param name='includeFamilyMapping'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='includeSharedParameterTransitiveMappings'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<IList<MappingSet>> GetAllMapsetsWithDetailsWithHistoryAsync(this ISoapProdApiApp operations, string licenseGuid, bool includeProjectMapping, bool includeFamilyMapping, string workspaceGuid = default(string), bool? includeSharedParameterTransitiveMappings = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // Leaving workspaceGuid and includeSharedParameterTransitiveMappings at their defaults
            // forwards null for both. Leaving the value out to the service is not the same as
            // sending false.
            using (var _result = await operations.GetAllMapsetsWithDetailsWithHistoryWithHttpMessagesAsync(licenseGuid, includeProjectMapping, includeFamilyMapping, workspaceGuid, includeSharedParameterTransitiveMappings, null, cancellationToken).ConfigureAwait(false))
            {
                // The whole list is deserialized before it is returned. With history and project
                // mappings included, this can be large.
                return _result.Body;
            }
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// For project mappings the parameter "workspaceGuId" must contain the
            /// modelGuid as value.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='mapsetId'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='includeSharedParameterTransitiveMappings'>
            /// </param>
        public static MappingSet GetMapsetWithDetailsWithHistory(this ISoapProdApiApp operations, string licenseGuid, int mapsetId, string workspaceGuid = default(string), bool? includeSharedParameterTransitiveMappings = default(bool?))
        {
            // Blocking wrapper for a single mapset. The optional arguments default to null and are
            // forwarded as null.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetMapsetWithDetailsWithHistoryAsync(licenseGuid, mapsetId, workspaceGuid, includeSharedParameterTransitiveMappings), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// For project mappings the parameter "workspaceGuId" must contain the
            /// modelGuid as value.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='mapsetId'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='includeSharedParameterTransitiveMappings'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<MappingSet> GetMapsetWithDetailsWithHistoryAsync(this ISoapProdApiApp operations, string licenseGuid, int mapsetId, string workspaceGuid = default(string), bool? includeSharedParameterTransitiveMappings = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // For project mappings, workspaceGuid must be the modelGuid. It is forwarded without
            // checks.
            using (var _result = await operations.GetMapsetWithDetailsWithHistoryWithHttpMessagesAsync(licenseGuid, mapsetId, workspaceGuid, includeSharedParameterTransitiveMappings, null, cancellationToken).ConfigureAwait(false))
            {
                // Returns the single MappingSet, or null when the body is empty.
                return _result.Body;
            }
        }

            /// <summary>
            /// OBS! This method will return all mapsets - including the ones assigned to
            /// phase 1.35 Editor users  
            /// 
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// WARNING: These can become very heavy, mainly when returning history and
            /// project mapping! Use with caution
            /// For project mappings the parameter "workspaceGuId" must contain the
            /// modelGuid as value.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
        public static IList<MappingSet> GetAllMapsetsWithoutDetails(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid = default(string))
        {
            // Blocking wrapper. Unlike GetAllMapsetsWithDetailsWithHistory, its summary states
            // that the result includes the mapsets assigned to phase 1.35 Editor users.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllMapsetsWithoutDetailsAsync(licenseGuid, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <summary>
            /// OBS! This method will return all mapsets - including the ones assigned to
            /// phase 1.35 Editor users  
            /// 
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// WARNING: These can become very heavy, mainly when returning history and
            /// project mapping! Use with caution
            /// For project mappings the parameter "workspaceGuId" must contain the
            /// modelGuid as value.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<IList<MappingSet>> GetAllMapsetsWithoutDetailsAsync(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null workspaceGuid is forwarded when the argument is omitted.
            using (var _result = await operations.GetAllMapsetsWithoutDetailsWithHttpMessagesAsync(licenseGuid, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
            {
                // The list is returned as deserialized and may be null.
                return _result.Body;
            }
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// This method is called in the MappingSetUtilitiesPanelHelper when checking
            /// if Mapping Configs that are suppose to be archived are candidates
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='mappingConfigIdList'>
            /// </param>
        public static bool? IsMappingConfigInUseByProjects(this ISoapProdApiApp operations, string licenseGuid, IList<int?> mappingConfigIdList)
        {
            // Blocking wrapper. The whole id list is sent in one request, and the list may contain
            // null entries because of its IList<int?> type.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).IsMappingConfigInUseByProjectsAsync(licenseGuid, mappingConfigIdList), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// This method is called in the MappingSetUtilitiesPanelHelper when checking
            /// if Mapping Configs that are suppose to be archived are candidates
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='mappingConfigIdList'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
        public static async System.Threading.Tasks.Task<bool?> IsMappingConfigInUseByProjectsAsync(this ISoapProdApiApp operations, string licenseGuid, IList<int?> mappingConfigIdList, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The id list is forwarded unchanged. Any handling of an empty list or null entries
            // happens in the request layer or the service, not here.
            using (var _result = await operations.IsMappingConfigInUseByProjectsWithHttpMessagesAsync(licenseGuid, mappingConfigIdList, null, cancellationToken).ConfigureAwait(false))
            {
                // One nullable bool answers for the whole list, not one answer per id.
                return _result.Body;
            }
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// This method will send an email to all Backendless Admins whenever a
            /// Backendless Admin is added or removed 
            /// 
            /// However, it is adviced to deactivate emails from being sent within all the
            /// method's scopes through the method's parameter: "sendToAdmins"
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static int? SendEmailsAddOrRemovalOfBackendlessAdmins(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsEmailToAdmins requestOptions)
        {
            // Blocking wrapper. Whether emails actually go out depends on the sendToAdmins setting
            // in the request options, as the remarks state.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SendEmailsAddOrRemovalOfBackendlessAdminsAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Used by Utilities
        /// </summary>
        /// <remarks>
        /// This method will send an email to all Backendless Admins whenever a
        /// Backendless Admin is added or removed 
        /// 
        /// However, it is adviced to deactivate emails from being sent within all the
        /// method's scopes through the method's parameter: "sendToAdmins"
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
        public static async System.Threading.Tasks.Task<int?> SendEmailsAddOrRemovalOfBackendlessAdminsAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsEmailToAdmins requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The request options are forwarded as they are. This method does not suppress any
            // emails itself.
            using (var _result = await operations.SendEmailsAddOrRemovalOfBackendlessAdminsWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // Returns the nullable int from the service unchanged.
                return _result.Body;
            }
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// This method will send an email to all Project Admins whenever a Backendless
            /// Admin is added 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static int? SendEmailsAddOrRemovalOfProjectAdmins(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsEmailToAdmins requestOptions)
        {
            // Same blocking pattern. Waiting on a pool thread avoids a deadlock when it is called
            // from a UI thread.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SendEmailsAddOrRemovalOfProjectAdminsAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Used by Utilities
        /// </summary>
        /// <remarks>
        /// This method will send an email to all Project Admins whenever a Backendless
        /// Admin is added 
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
        public static async System.Threading.Tasks.Task<int?> SendEmailsAddOrRemovalOfProjectAdminsAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsEmailToAdmins requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The request options type is shared with the Backendless-admin email call, but the
            // two calls go to different routes.
            using (var _result = await operations.SendEmailsAddOrRemovalOfProjectAdminsWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The nullable int is passed through as received.
                return _result.Body;
            }
        }

            /// <summary>
            /// Used by Utilities
            /// </summary>
            /// <remarks>
            /// This method will send an email about the addition of Reference with null
            /// rtf to all Project Admins and Phase 1.35 Editors
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptions'>
            /// </param>
        public static int? SendEmailForRTFReferenceAndMessageRTFNull(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsRTFReferenceAndMessageRTFNull requestOptions)
        {
            // Blocking wrapper for the null-RTF notification email.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SendEmailForRTFReferenceAndMessageRTFNullAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Used by Utilities
        /// </summary>
        /// <remarks>
        /// This method will send an email about the addition of Reference with null
        /// rtf to all Project Admins and Phase 1.35 Editors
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
        public static async System.Threading.Tasks.Task<int?> SendEmailForRTFReferenceAndMessageRTFNullAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsRTFReferenceAndMessageRTFNull requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The request options are forwarded unchanged with null custom headers.
            using (var _result = await operations.SendEmailForRTFReferenceAndMessageRTFNullWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The nullable int result is returned as is.
                return _result.Body;
            }
        }

            /// <summary>
            /// Being channeled by:
            /// CoreFunctions/CoreHelperMethods/CoreProjectNullHelper.cs  
            /// 
            /// Used by:
            /// The entire Guardian suite (except old OneToOneLink that became part of
            /// Guardian_2 with ResetByConfig&amp;HardReset events)  
            /// </summary>
            /// <remarks>
            /// Each Guardian application needs to have a function that returns null when
            /// the controlled project is not found.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOption'>
            /// </param>
        public static int? LogProjectSessionAndProjectInfoNull(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsProjectSessionAndProjectInfoNull requestOption)
        {
            // The parameter is named requestOption, in the singular, unlike the other methods. It
            // is captured by the lambda and forwarded unchanged.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogProjectSessionAndProjectInfoNullAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Being channeled by:
        /// CoreFunctions/CoreHelperMethods/CoreProjectNullHelper.cs  
        /// 
        /// Used by:
        /// The entire Guardian suite (except old OneToOneLink that became part of
        /// Guardian_2 with ResetByConfig&amp;HardReset events)  
        /// </summary>
        /// <remarks>
        /// Each Guardian application needs to have a function that returns null when
        /// the controlled project is not found.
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
        public static async System.Threading.Tasks.Task<int?> LogProjectSessionAndProjectInfoNullAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsProjectSessionAndProjectInfoNull requestOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            // This logs the session when the controlled project is not found, so callers reach
            // this path for a null project.
            using (var _result = await operations.LogProjectSessionAndProjectInfoNullWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
            {
                // The nullable int is returned from the service without interpretation.
                return _result.Body;
            }
        }

            /// <summary>
            /// This method is used on projects where the PIM is 1.35 and the Guardian
            /// version is 3.3+ where PIM is already retrived
            /// </summary>
            /// <remarks>
            /// Used by Guardian_1/Guardian_Functions/MappingSetQueryService.cs  
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='identificationToken'>
            /// </param>
        public static IList<MICSavedTypeInfo> GetAllMICSavedTypes(this ISoapProdApiApp operations, string identificationToken)
        {
            // Same blocking pattern as the other methods. Only the identification token is sent,
            // and the list of saved types is returned after waiting on a pool thread.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllMICSavedTypesAsync(identificationToken), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }
    }
}
