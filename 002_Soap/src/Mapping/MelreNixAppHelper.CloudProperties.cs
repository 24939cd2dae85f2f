/*
 * Forwards cloud property requests (fill patterns, line styles, view filters, shared parameters,
 * duplicate sets, consumed and consumer links, sync state, admin changes and health checks) to
 * Instance.ApiClient, and every call passes this helper's CompanyId as its first argument. Most
 * methods wrap the remote call in an Entering and an Exiting diagnostic entry tied to a fresh
 * OperationTracker, while a few make the call with no logging. These methods only read shared
 * state: CompanyId, cloudPropertyAccessToken and adminOperationToken are taken at call time, so
 * they must be set before any of these methods is used. The three paged methods that log and
 * GetCloudSharedParametersPagedAsync build a request-options object and pass on the caller's
 * cancellation token, while the other methods pass default(CancellationToken), so they cannot be
 * cancelled from this layer.
 */
using Soap.Models;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        /// <summary>
        /// Returns one page of fill patterns as a CustomPagedSearchResultCloudProperty, unlike the
        /// line style, view filter and shared parameter pages, which come back as
        /// PagedTokenResponseCloudProperty. It is also the only paged method with an
        /// isShowModelPatterns flag. Sorting, filtering and paging are left to the API client: the
        /// arguments are copied into a RequestOptionsGetFillPatterns unchanged, and the result is
        /// returned as received.
        /// </summary>
        public async Task<CustomPagedSearchResultCloudProperty> GetCloudFillPatternsPagedAsync(
                   bool isSortOrderDescending,
                   bool isSortByName,
                   bool isSortByCreatedDate,
                   bool isSortByAuthor,
                   bool isIncludeGeneralFillPatterns,
                   bool isIncludeMetricFillPatterns,
                   bool isIncludeImperialFillPatterns,
                   bool isShowModelPatterns,
                   string searchText,
                   string continuationToken,
                   string customaPagingContinuationCode,
                   int skip,
                   int pageSize,
                    CancellationToken cancellationToken,
                   string workspaceGuid = "-")
        {
            // pageSize is stored as Top and skip as Skip, so skip 40 with pageSize 20 sends Top =
            // 20 and Skip = 40. Both continuation values go through unchanged, and nothing here
            // checks how they combine with Skip or whether more than one sort flag is set.
            var options = new RequestOptionsGetFillPatterns
            {
                IsSortOrderDescending = isSortOrderDescending,
                IsSortByName = isSortByName,
                IsSortByCreatedDate = isSortByCreatedDate,
                IsSortByAuthor = isSortByAuthor,
                IsIncludeGeneralFillPatterns = isIncludeGeneralFillPatterns,
                IsIncludeMetricFillPatterns = isIncludeMetricFillPatterns,
                IsIncludeImperialFillPatterns = isIncludeImperialFillPatterns,
                IsShowModelPatterns = isShowModelPatterns,
                SearchText = searchText,
                ContinuationToken = continuationToken,
                CustomaPagingContinuationCode = customaPagingContinuationCode,
                Top = pageSize,
                Skip = skip,
            };

            // A new tracker is made for each call, so the Entering and Exiting entries below share
            // one tracker and are kept apart from entries written by other calls.
            OperationTracker ot = OperationTracker.NewEntry();
            // The message and the tracker are passed as lambdas rather than values, so the string
            // interpolation and thread lookup run only if LogIfEnabled invokes them.
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - GetCloudFillPatternsPagedAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // ConfigureAwait(false) lets the code after the await run on a thread-pool thread, so
            // the thread id in the Exiting entry can differ from the one in the Entering entry. If
            // the call throws, the exception reaches the caller and no Exiting entry is written.
            CustomPagedSearchResultCloudProperty result =
                await Instance.ApiClient.GetCloudFillPatternsPagedAsync(CompanyId, options, workspaceGuid, cancellationToken).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - GetCloudFillPatternsPagedAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;

        }
        /// <summary>
        /// Sends a batch of property changes for userName and returns the server's result. The
        /// request always carries this helper's cloudPropertyAccessToken, whatever token the caller
        /// put in propertyChangeData.
        /// </summary>
        public async Task<CloudPropertyChangeResultV2> ProcessCloudPropertyChangesV3(string userName, CloudPropertyChangeDataV2 propertyChangeData)
        {
            // This writes to the caller's own object, so the token stays on propertyChangeData
            // after the call returns. A null propertyChangeData throws NullReferenceException
            // here, before anything is logged or sent.
            propertyChangeData.DataAccessToken = this.cloudPropertyAccessToken;

            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - ProcessCloudPropertyChangesV3 {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            // The user name and the change data are wrapped in one
            // RequestOptionCloudPropertyChangeData, and default(CancellationToken) means a stalled
            // request can only end through the client's own handling.
            var resultCloudPropertyChangeResultV2 = await Instance.ApiClient.ProcessCloudPropertyChangesV3Async(CompanyId, new RequestOptionCloudPropertyChangeData(userName, propertyChangeData), default(CancellationToken)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - ProcessCloudPropertyChangesV3 {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            return resultCloudPropertyChangeResultV2;
        }

        /// <summary>
        /// Fetches every duplicate set for the company in the given workspace. The default
        /// workspaceGuid "-" is passed through as it is, and no cloud property access token is
        /// sent.
        /// </summary>
        public async Task<IList<CloudPropertyDuplicateSet>> GetCloudPropertyDuplicateSetAsync(string workspaceGuid = "-")
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - GetCloudPropertyDuplicateSetAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // The API method is named GetAll and takes no filter, so the list is returned exactly
            // as the client gives it.
            IList<CloudPropertyDuplicateSet> result = await Instance.ApiClient.GetAllCloudPropertyDuplicateSetsAsync(CompanyId, workspaceGuid, default(CancellationToken)).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - GetCloudPropertyDuplicateSetAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;
        }

        /// <summary>
        /// Fetches all cloud properties for the company with cloudPropertyAccessToken attached. It
        /// differs from the overload below only in having no property-type filter.
        /// </summary>
        public async Task<IList<CloudProperty>> GetAllCloudPropertiesAsync(string workspaceGuid = "-")
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - GetAllCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            var resultIListCloudProperty = await Instance.ApiClient.GetAllCloudPropertiesAsync(CompanyId, cloudPropertyAccessToken, workspaceGuid, default(CancellationToken)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - GetAllCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            return resultIListCloudProperty;
        }
        /// <summary>
        /// Overload that narrows the fetch to one propertyType through a different API method. The
        /// int is forwarded without range checks, and the log lines reuse the
        /// GetAllCloudPropertiesAsync name, so entries from both overloads look the same.
        /// </summary>
        public async Task<IList<CloudProperty>> GetAllCloudPropertiesAsync(int propertyType, string workspaceGuid = "-")
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - GetAllCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            var resultIListCloudProperty = await Instance.ApiClient.GetAllCloudPropertiesForPropertyTypeAsync(CompanyId, propertyType, cloudPropertyAccessToken, workspaceGuid, default(CancellationToken)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - GetAllCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            return resultIListCloudProperty;
        }
        /// <summary>
        /// Fetches properties of one propertyType within one systemFamilyKind. Unlike the logged
        /// methods above it writes no diagnostic entries, so failures here leave no Entering trace.
        /// </summary>
        public async Task<IList<CloudProperty>> GetCloudPropertiesForSystemFamilyKindAsync(int propertyType, int systemFamilyKind, string workspaceGuid = "-")
        {

            var resultIListCloudProperty =
                await Instance.ApiClient.GetCloudPropertiesForSystemFamilyKindAsync(CompanyId, propertyType, systemFamilyKind,
                        cloudPropertyAccessToken, workspaceGuid, default(CancellationToken)).ConfigureAwait(false);

            return resultIListCloudProperty;

        }
        /// <summary>
        /// Same pattern as the system family kind query, but filtered by fillPatternType instead.
        /// It writes no diagnostics and sends the cloud property access token.
        /// </summary>
        public async Task<IList<CloudProperty>> GetCloudPropertiesForFillPattenTypeAsync(int propertyType, int fillPatternType, string workspaceGuid = "-")
        {

            var resultIListCloudProperty =
                await Instance.ApiClient.GetCloudPropertiesForFillPattenTypeAsync(CompanyId, propertyType, fillPatternType,
                        cloudPropertyAccessToken, workspaceGuid, default(CancellationToken)).ConfigureAwait(false);

            return resultIListCloudProperty;

        }
        /// <summary>
        /// Fetches properties for several property types in one request. The list takes nullable
        /// ints and is forwarded unfiltered, so null or repeated entries reach the client
        /// unchanged. Unlike the single-type overload, no cloud property access token is sent.
        /// </summary>
        public async Task<IList<CloudProperty>> GetAllCloudPropertiesForPropertyTypesAsync(List<int?> forPropertyTypes, string workspaceGuid = "-")
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - GetAllCloudPropertiesForPropertyTypesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            var resultIListCloudProperty =
                await Instance.ApiClient.GetAllCloudPropertiesForPropertyTypesAsync(CompanyId, forPropertyTypes, workspaceGuid,
                        default(CancellationToken))
                    .ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - GetAllCloudPropertiesForPropertyTypesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            return resultIListCloudProperty;
        }
        /// <summary>
        /// Looks up properties by their guid strings with a single GetCloudPropertiesAsync call.
        /// Nothing here checks whether the guids are valid or unique, and no access token is sent.
        /// </summary>
        public async Task<IList<CloudProperty>> GetCloudPropertiesByGuid(List<string> guidList, string workspaceGuid = "-")
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - GetCloudPropertiesByGuid {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            var resultIListCloudProperty =
                await Instance.ApiClient.GetCloudPropertiesAsync(CompanyId, guidList, workspaceGuid,
                        default(CancellationToken))
                    .ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - GetCloudPropertiesByGuid {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            return resultIListCloudProperty;
        }

        /// <summary>
        /// Looks up properties of one propertyType by name, and ignoreCase is passed on so the
        /// client decides how names are matched. The call goes to
        /// GetCloudPropertiesByNameCase2Async, not to a method with the same name as this one.
        /// </summary>
        public async Task<IList<CloudProperty>> GetCloudPropertiesByNameCase(List<string> itemNameList,
           int propertyType, bool ignoreCase, string workspaceGuid = "-")
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - GetCloudPropertiesByNameCase {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            var resultListCloudProperty =
                await Instance.ApiClient.GetCloudPropertiesByNameCase2Async(CompanyId, itemNameList, propertyType, ignoreCase, workspaceGuid,
                        default(CancellationToken))
                    .ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - GetCloudPropertiesByNameCase {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            return resultListCloudProperty;
        }

        /// <summary>
        /// Returns the properties linked to cloudPropertyGuid through the consumed relation,
        /// sending the access token. It is typed as IEnumerable, while the matching consumer query
        /// below returns IList, so callers cannot index this result directly.
        /// </summary>
        public async Task<IEnumerable<CloudProperty>> GetConsumedCloudPropertiesAsync(
            string cloudPropertyGuid, string workspaceGuid = "-")
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () =>
                    $"Entering - GetConsumedCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            // The guid is forwarded unchecked, so an empty or unknown guid is handled by the
            // client.
            var resultIListCloudProperties = await Instance.ApiClient
                                            .GetConsumedCloudPropertiesAsync(CompanyId, cloudPropertyGuid, cloudPropertyAccessToken, workspaceGuid, default(CancellationToken)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () =>
                    $"Exiting - GetConsumedCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            return resultIListCloudProperties;

        }
        /// <summary>
        /// Mirror of GetConsumedCloudPropertiesAsync for the consumer direction of the same link,
        /// with the same token and workspace handling.
        /// </summary>
        public async Task<IList<CloudProperty>> GetConsumerCloudPropertiesAsync(
           string cloudPropertyGuid, string workspaceGuid = "-")
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () =>
                    $"Entering - GetConsumerCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            var resultIListCloudProperties = await Instance.ApiClient
                                            .GetConsumerCloudPropertiesAsync(CompanyId, cloudPropertyGuid, cloudPropertyAccessToken, workspaceGuid, default(CancellationToken)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () =>
                    $"Exiting - GetConsumerCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            return resultIListCloudProperties;

        }

        /// <summary>
        /// Returns, as strings, the system family kinds that have at least one cloud property. Like
        /// the three list methods after it, it sends the access token and writes no diagnostics.
        /// </summary>
        public async Task<IList<string>> GetSystemFamilyKindListHavingCloudPropertiesAsync(string workspaceGuid = "-")
        {
            var resultListPropertyType =
                await Instance.ApiClient.GetSystemFamilyKindListHavingCloudPropertiesAsync(CompanyId, this.cloudPropertyAccessToken,  workspaceGuid, default(CancellationToken))
                .ConfigureAwait(false);
            return resultListPropertyType;
        }
        /// <summary>
        /// Same shape as the system family kind list, but for fill pattern types.
        /// </summary>
        public async Task<IList<string>> GetFillPatternTypeListHavingCloudPropertiesAsync(string workspaceGuid = "-")
        {
            var resultListPropertyType =
                await Instance.ApiClient.GetFillPatternTypeListHavingCloudPropertiesAsync(CompanyId, this.cloudPropertyAccessToken,  workspaceGuid, default(CancellationToken))
                .ConfigureAwait(false);
            return resultListPropertyType;
        }
        /// <summary>
        /// Same shape again, for shared parameter data types.
        /// </summary>
        public async Task<IList<string>> GetSharedParameterDataTypeListHavingCloudPropertiesAsync(string workspaceGuid = "-")
        {
            var resultListPropertyType =
            await Instance.ApiClient.GetSharedParameterDataTypeListHavingCloudPropertiesAsync(CompanyId, this.cloudPropertyAccessToken, workspaceGuid, default(CancellationToken))
            .ConfigureAwait(false);
            return resultListPropertyType;
        }

        /// <summary>
        /// Same shape again, for property types. Even though the results are types, they come back
        /// as strings, so callers must convert them before comparing with the int propertyType
        /// arguments used above.
        /// </summary>
        public async Task<IList<string>> GetPropertyTypeListHavingCloudPropertiesAsync(string workspaceGuid = "-")
        {
            var resultListPropertyType =
                        await Instance.ApiClient.GetPropertyTypeListHavingCloudPropertiesAsync(CompanyId, this.cloudPropertyAccessToken,  workspaceGuid, default(CancellationToken))
                        .ConfigureAwait(false);
            return resultListPropertyType;
        }



        /// <summary>
        /// Asks the service for the sync state of the listed guids and returns a single
        /// SyncedCloudPropertyState for the whole list, not one result per guid. No access token is
        /// sent.
        /// </summary>
        public async Task<SyncedCloudPropertyState> GetSyncCloudPropertiesAsync(List<string> guidList, string workspaceGuid = "-")
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () =>
                    $"Entering - GetSyncCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            var cloudPropertyResultList =
                await
                    Instance.ApiClient.GetSyncCloudPropertiesAsync(CompanyId, guidList, workspaceGuid, default(CancellationToken))
                        .ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () =>
                    $"Exiting - GetSyncCloudPropertiesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            return cloudPropertyResultList;
        }
        /// <summary>
        /// Sends an admin change request and returns the nullable int the client gives back, unread
        /// here. The method stamps adminOperationToken, not cloudPropertyAccessToken, so admin
        /// calls rely on that separate token being set first.
        /// </summary>
        public async Task<int?> HandleAdminChangesAsync(RequestOptionsAdminChanges requestOptions)
        {
            // This overwrites any token the caller set and stays on the caller's object
            // afterwards. A null requestOptions throws here, before any log entry is written.
            requestOptions.AdminChangesToken = adminOperationToken;

            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - HandleAdminChangesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            var resultInt = await Instance.ApiClient.HandleAdminChangesAsync(CompanyId, requestOptions, default(CancellationToken)).ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - HandleAdminChangesAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            return resultInt;
        }
        /// <summary>
        /// Starts a health check described by trail and returns the nullable DateTime from the
        /// client unchanged. The trail is passed as given, with no token added.
        /// </summary>
        public async Task<System.DateTime?> InitiateHealthCheckAsync(HealthCheckTrail trail)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () =>
                    $"Entering - InitiateHealthCheckAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);

            var result =
                await
                    Instance.ApiClient.InitiateHealthCheckAsync(CompanyId, trail, default(CancellationToken))
                        .ConfigureAwait(false);
            DiagnosticLogging.Instance.LogIfEnabled(
                () =>
                    $"Exiting - InitiateHealthCheckAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}",
                () => ot);
            return result;

        }

        /// <summary>
        /// Line style version of the fill pattern page: the same sort, search and paging arguments,
        /// with Generic, Metric and Imperial include flags and no model-pattern flag.
        /// </summary>
        public async Task<PagedTokenResponseCloudProperty> GetCloudLineStylesPagedAsync(
            bool isSortOrderDescending,
            bool isSortByName,
            bool isSortByCreatedDate,
            bool isSortByAuthor,
            bool isIncludeGenericLineStyles,
            bool isIncludeMetricLineStyles,
            bool isIncludeImperialLineStyles,
            string searchText,
            string continuationToken,
            string customaPagingContinuationCode,
            int skip,
            int pageSize,
            CancellationToken cancellationToken,
            string workspaceGuid = "-")
        {
            // As with fill patterns, pageSize becomes Top and skip becomes Skip, so pageSize 50
            // with skip 0 asks for the first 50 items. The continuation values are copied without
            // checks.
            var options = new RequestOptionsGetLineStyles
            {
                IsSortOrderDescending = isSortOrderDescending,
                IsSortByName = isSortByName,
                IsSortByCreatedDate = isSortByCreatedDate,
                IsSortByAuthor = isSortByAuthor,
                IsIncludeGenericLineStyles = isIncludeGenericLineStyles,
                IsIncludeMetricLineStyles = isIncludeMetricLineStyles,
                IsIncludeImperialLineStyles = isIncludeImperialLineStyles,
                SearchText = searchText,
                ContinuationToken = continuationToken,
                CustomaPagingContinuationCode = customaPagingContinuationCode,
                Top = pageSize,
                Skip = skip,
            };

            // Entry and exit logging works as in the fill pattern method, including the missing
            // Exiting entry when the call throws.
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - GetCloudLineStylesPagedAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // The caller's cancellationToken is passed through, so cancelling it affects only this
            // remote call and not the options built above.
            PagedTokenResponseCloudProperty result =
                await Instance.ApiClient.GetCloudLineStylesPagedAsync(CompanyId, options, workspaceGuid, cancellationToken).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - GetCloudLineStylesPagedAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;

        }

        /// <summary>
        /// View filter version of the same paged query. Its fields match the line style method one
        /// for one, apart from the ViewFilters include flags.
        /// </summary>
        public async Task<PagedTokenResponseCloudProperty> GetCloudViewFiltersPagedAsync(
               bool isSortOrderDescending,
               bool isSortByName,
               bool isSortByCreatedDate,
               bool isSortByAuthor,
               bool isIncludeGenericViewFilters,
               bool isIncludeMetricViewFilters,
               bool isIncludeImperialViewFilters,
               string searchText,
               string continuationToken,
               string customaPagingContinuationCode,
               int skip,
               int pageSize,
                CancellationToken cancellationToken,
               string workspaceGuid = "-")
        {
            // pageSize is sent as Top and skip as Skip, as in the other paged options objects.
            var options = new RequestOptionsGetViewFilters
            {
                IsSortOrderDescending = isSortOrderDescending,
                IsSortByName = isSortByName,
                IsSortByCreatedDate = isSortByCreatedDate,
                IsSortByAuthor = isSortByAuthor,
                IsIncludeGenericViewFilters = isIncludeGenericViewFilters,
                IsIncludeMetricViewFilters = isIncludeMetricViewFilters,
                IsIncludeImperialViewFilters = isIncludeImperialViewFilters,
                SearchText = searchText,
                ContinuationToken = continuationToken,
                CustomaPagingContinuationCode = customaPagingContinuationCode,
                Top = pageSize,
                Skip = skip,
            };

            // Each call gets its own tracker, so overlapping page requests keep their log entries
            // apart.
            OperationTracker ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Entering - GetCloudViewFiltersPagedAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            PagedTokenResponseCloudProperty result =
                await Instance.ApiClient.GetCloudViewFiltersPagedAsync(CompanyId, options, workspaceGuid, cancellationToken).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(
                () => $"Exiting - GetCloudViewFiltersPagedAsync {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
            return result;

        }

        /// <summary>
        /// Shared parameter version of the paged query. Unlike the other three paged methods it
        /// writes no Entering or Exiting entries, although it still passes the caller's
        /// cancellationToken.
        /// </summary>
        public async Task<PagedTokenResponseCloudProperty> GetCloudSharedParametersPagedAsync(
               bool isSortOrderDescending,
               bool isSortByName,
               bool isSortByCreatedDate,
               bool isSortByAuthor,
               bool isIncludeGenericSharedParameters,
               bool isIncludeMetricSharedParameters,
               bool isIncludeImperialSharedParameters,
               string searchText,
               string continuationToken,
               string customaPagingContinuationCode,
               int skip,
               int pageSize,
                CancellationToken cancellationToken,
               string workspaceGuid = "-")
        {
            var options = new RequestOptionsGetSharedParameters
            {
                IsSortOrderDescending = isSortOrderDescending,
                IsSortByName = isSortByName,
                IsSortByCreatedDate = isSortByCreatedDate,
                IsSortByAuthor = isSortByAuthor,
                IsIncludeGenericSharedParameters = isIncludeGenericSharedParameters,
                IsIncludeMetricSharedParameters = isIncludeMetricSharedParameters,
                IsIncludeImperialSharedParameters = isIncludeImperialSharedParameters,
                SearchText = searchText,
                ContinuationToken = continuationToken,
                CustomaPagingContinuationCode = customaPagingContinuationCode,
                Top = pageSize,
                Skip = skip,
            };
            // The options are sent with CompanyId and workspaceGuid, and the client's page,
            // including any continuation data it holds, is returned unchanged.
            PagedTokenResponseCloudProperty result =
                await Instance.ApiClient.GetCloudSharedParametersPagedAsync(CompanyId, options, workspaceGuid, cancellationToken).ConfigureAwait(false);

            return result;

        }
    }
}
