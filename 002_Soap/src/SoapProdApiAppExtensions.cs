using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Soap.Models;

namespace Soap
{
    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <remarks>
            /// Changeset list with options:
            /// 
            /// - ChangeSet must have UserInfo and ProjectInfo properties set.
            /// 
            /// - ChangeSetVersion must be set to 2.
            /// 
            /// - ChangeSetType must be "edit", "warning", "error", "create", "unsynch",
            /// "revert" or "abandon".
            /// 
            /// - SelectedElements is an array of element details with element unique
            /// id and who's project unique id matches the UniqueId for the Project in the ProjectInfo in the ChangeSet.
            /// 
            /// - CommandId should match the CommandId that the user invoked, if
            /// available.
            /// 
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='changesetList'>
            /// New default changeset object (v2).
            /// </param>
            public static int? PushChangeInfoV2(this ISoapProdApiApp operations, string licenseGuid, IList<ChangesetV2> changesetList)
            {
                // The blocking form starts the async call on the thread pool through
                // TaskScheduler.Default, so its continuations never need the caller's
                // synchronization context. Blocking straight on the async method from a UI thread
                // that owns such a context could deadlock while the continuation waits for that
                // thread. Every blocking wrapper below follows this same pattern.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).PushChangeInfoV2Async(licenseGuid, changesetList), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// Changeset list with options:
            /// 
            /// - ChangeSet must have UserInfo and ProjectInfo properties set.
            /// 
            /// - ChangeSetVersion must be set to 2.
            /// 
            /// - ChangeSetType must be "edit", "warning", "error", "create", "unsynch",
            /// "revert" or "abandon".
            /// 
            /// - SelectedElements is an array of element details with element unique
            /// id and who's project unique id matches the UniqueId for the Project in the ProjectInfo in the ChangeSet.
            /// 
            /// - CommandId should match the CommandId that the user invoked, if
            /// available.
            /// 
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='changesetList'>
            /// New default changeset object (v2).
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> PushChangeInfoV2Async(this ISoapProdApiApp operations, string licenseGuid, IList<ChangesetV2> changesetList, CancellationToken cancellationToken = default)
            {
                // ConfigureAwait(false) lets the rest of this method run on any thread. That is
                // what keeps the blocking wrapper from deadlocking when it waits on this task.
                using (var _result = await operations.PushChangeInfoV2WithHttpMessagesAsync(licenseGuid, changesetList, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is a nullable int, so it can be null when the service returns no value.
                    // Callers must check for null before reading a status code from it.
                    return _result.Body;
                }
            }

        /// <remarks>
        /// Get project analytics given the project guid(UnididreId) and time range
        /// provided using the ProjectUniqueId supplied. Pageable via Token.
        /// 
        /// 
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='projectGuid'>
        /// Project UniqueId (GuidId).
        /// </param>
        /// <param name='requestOptionsGetProjectAnalytics'>
        /// Request options.
        /// </param>
        public static PagedTokenResponseChangesetV2SearchModel GetProjectAnalyticsV2Paged(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, RequestOptionsGetProjectAnalytics requestOptionsGetProjectAnalytics)
        {
            // Same thread-pool, blocking pattern as PushChangeInfoV2, with no cancellation.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectAnalyticsV2PagedAsync(licenseGuid, projectGuid, requestOptionsGetProjectAnalytics), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Get project analytics given the project guid(UnididreId) and time range
        /// provided using the ProjectUniqueId supplied. Pageable via Token.
        /// 
        /// 
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='projectGuid'>
        /// Project UniqueId (GuidId).
        /// </param>
        /// <param name='requestOptionsGetProjectAnalytics'>
        /// Request options.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<PagedTokenResponseChangesetV2SearchModel> GetProjectAnalyticsV2PagedAsync(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, RequestOptionsGetProjectAnalytics requestOptionsGetProjectAnalytics, CancellationToken cancellationToken = default)
        {
            // The response is paged by token. Each call returns a single page, and any further
            // pages need another call.
            using (var _result = await operations.GetProjectAnalyticsV2PagedWithHttpMessagesAsync(licenseGuid, projectGuid, requestOptionsGetProjectAnalytics, null, cancellationToken).ConfigureAwait(false))
            {
                // The returned model is all the caller gets of the page; the response wrapper is
                // disposed here.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='requestOptionsGetChangesetData'>
        /// Request options.
        /// </param>
        public static IList<ChangesetV2SearchModel> GetMatchingChangesetV2History(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetChangesetData requestOptionsGetChangesetData)
        {
            // Blocking wrapper on the thread pool. It cannot be cancelled because it passes
            // CancellationToken.None.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetMatchingChangesetV2HistoryAsync(licenseGuid, requestOptionsGetChangesetData), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='requestOptionsGetChangesetData'>
        /// Request options.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<IList<ChangesetV2SearchModel>> GetMatchingChangesetV2HistoryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetChangesetData requestOptionsGetChangesetData, CancellationToken cancellationToken = default)
        {
            // Custom headers are null, and the response is disposed after its body is taken.
            using (var _result = await operations.GetMatchingChangesetV2HistoryWithHttpMessagesAsync(licenseGuid, requestOptionsGetChangesetData, null, cancellationToken).ConfigureAwait(false))
            {
                // The list may be null or empty. Callers should handle both rather than assume at
                // least one changeset.
                return _result.Body;
            }
        }

            /// <remarks>
            /// Use this one
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='projectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            /// <param name='requestOptions'>
            /// Request options.
            /// </param>
            public static int? LogUserEvent2(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, RequestOptionsLogUserEvent requestOptions)
            {
                // Blocking form of LogUserEvent2. It uses the same thread-pool dispatch so it is
                // safe to call from a context-bound thread.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogUserEvent2Async(licenseGuid, projectGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// Use this one
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='projectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            /// <param name='requestOptions'>
            /// Request options.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> LogUserEvent2Async(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, RequestOptionsLogUserEvent requestOptions, CancellationToken cancellationToken = default)
            {
                // ConfigureAwait(false) is required here as well; the blocking wrapper above
                // depends on it.
                using (var _result = await operations.LogUserEvent2WithHttpMessagesAsync(licenseGuid, projectGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable int result from the service. Null means no value came back.
                    return _result.Body;
                }
            }

            /// <remarks>
            /// Log user event
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='projectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            /// <param name='requestOptions'>
            /// Details about event type, date, command, or other additional details to be
            /// supplied
            /// </param>
            public static int? LogUserEvent3(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, RequestOptionsLogUserEventWithAdditionalInfo requestOptions)
            {
                // Blocking form of LogUserEvent3, which takes the request type that carries
                // additional info. It passes no cancellation token.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogUserEvent3Async(licenseGuid, projectGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// Log user event
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='projectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            /// <param name='requestOptions'>
            /// Details about event type, date, command, or other additional details to be
            /// supplied
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> LogUserEvent3Async(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, RequestOptionsLogUserEventWithAdditionalInfo requestOptions, CancellationToken cancellationToken = default)
            {
                // The response wrapper is disposed when the using block ends, and only the body is
                // returned.
                using (var _result = await operations.LogUserEvent3WithHttpMessagesAsync(licenseGuid, projectGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The result may be null, just as in the other logging calls.
                    return _result.Body;
                }
            }

        /// <remarks>
        /// Get search results from search index for user command overrides
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='requestOptionsForUserOverrides'>
        /// Request Settings
        /// </param>
        public static CustomPagedUserSettingSearchResultUserCmdOverrideInfo GetUsersCommandOverridesPagedFromSearchIndex(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetUserCommandOverrides requestOptionsForUserOverrides)
        {
            // Blocking wrapper; any exception from the inner task is rethrown as is.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetUsersCommandOverridesPagedFromSearchIndexAsync(licenseGuid, requestOptionsForUserOverrides), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Get search results from search index for user command overrides
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='requestOptionsForUserOverrides'>
        /// Request Settings
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<CustomPagedUserSettingSearchResultUserCmdOverrideInfo> GetUsersCommandOverridesPagedFromSearchIndexAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsGetUserCommandOverrides requestOptionsForUserOverrides, CancellationToken cancellationToken = default)
        {
            // The search index result comes back as a single page per call.
            using (var _result = await operations.GetUsersCommandOverridesPagedFromSearchIndexWithHttpMessagesAsync(licenseGuid, requestOptionsForUserOverrides, null, cancellationToken).ConfigureAwait(false))
            {
                // Body is returned after the HTTP response has been disposed.
                return _result.Body;
            }
        }

            /// <remarks>
            /// This is intended to receive an entire copy of user settings from a client
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Grant
            /// </param>
            /// <param name='userSettings'>
            /// User settings.
            /// </param>
            public static int? AddUpdateOrRemoveUserSnoozeSettingInfo(this ISoapProdApiApp operations, string licenseGuid, IList<UserSettings> userSettings)
            {
                // Per the remarks, the whole list of user settings is sent as one copy. Send the
                // complete set each time, not a partial one.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddUpdateOrRemoveUserSnoozeSettingInfoAsync(licenseGuid, userSettings), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// This is intended to receive an entire copy of user settings from a client
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License Grant
            /// </param>
            /// <param name='userSettings'>
            /// User settings.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> AddUpdateOrRemoveUserSnoozeSettingInfoAsync(this ISoapProdApiApp operations, string licenseGuid, IList<UserSettings> userSettings, CancellationToken cancellationToken = default)
            {
                // Custom headers are null. The response is disposed after reading.
                using (var _result = await operations.AddUpdateOrRemoveUserSnoozeSettingInfoWithHttpMessagesAsync(licenseGuid, userSettings, null, cancellationToken).ConfigureAwait(false))
                {
                    // Null result means the service returned no status value.
                    return _result.Body;
                }
            }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='projectCookie'>
        /// Project Cookie (Guid) is needed to check if project disable errors. If available
        /// it should be sent.
        /// </param>
        /// <param name='userError'>
        /// Fields of UserError model correspond to table fields
        /// </param>
        public static int? LogUserError(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, UserError userError)
        {
            // The blocking form runs on the thread pool and passes CancellationToken.None.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogUserErrorAsync(licenseGuid, projectCookie, userError), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='projectCookie'>
        /// Project Cookie (Guid) is needed to check if project disable errors. If available
        /// it should be sent.
        /// </param>
        /// <param name='userError'>
        /// Fields of UserError model correspond to table fields
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<int?> LogUserErrorAsync(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, UserError userError, CancellationToken cancellationToken = default)
        {
            // projectCookie travels with the error so the service can check whether the project
            // has errors disabled. It is passed through unchanged even when empty.
            using (var _result = await operations.LogUserErrorWithHttpMessagesAsync(licenseGuid, projectCookie, userError, null, cancellationToken).ConfigureAwait(false))
            {
                // Nullable result; check it for null before treating it as a status code.
                return _result.Body;
            }
        }

        /// <summary>
        /// Log a user error. Use this instead of other methods for logging a user
        /// error.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='projectCookie'>
        /// Project Cookie (Guid) is needed to check if project disable errors. If available
        /// it should be sent.
        /// </param>
        /// <param name='requetOption'>
        /// Error details
        /// </param>
        public static int? LogUserError2(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, RequestOptionsLogUserErrorInfo requetOption)
        {
            // Blocking form of the error-logging call that the summary recommends over the others.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogUserError2Async(licenseGuid, projectCookie, requetOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Log a user error. Use this instead of other methods for logging a user
        /// error.
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='projectCookie'>
        /// Project Cookie (Guid) is needed to check if project disable errors. If available
        /// it should be sent.
        /// </param>
        /// <param name='requetOption'>
        /// Error details
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<int?> LogUserError2Async(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, RequestOptionsLogUserErrorInfo requetOption, CancellationToken cancellationToken = default)
        {
            // The requetOption parameter name is passed through exactly as written.
            using (var _result = await operations.LogUserError2WithHttpMessagesAsync(licenseGuid, projectCookie, requetOption, null, cancellationToken).ConfigureAwait(false))
            {
                // Body is returned after the response has been disposed.
                return _result.Body;
            }
        }

        /// <remarks>
        /// Get specific project changeset. Changeset must be registered for user
        /// whose userguid is supplied with the license. Current user must have
        /// elevated permission and the project must not have disabled elevated
        /// permission (via the DisableElevatedPermission setting in settings API)
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='options'>
        /// For details. Change object type must be "edit" or "warning" or "error".
        /// "ChangeSetGuid" is required for changeset to be retrived.
        /// </param>
        public static ChangesetV2 GetProjectChangeset(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsChangesetById options)
        {
            // Blocking form; the permission rules in the remarks are enforced by the service, not
            // by this client.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectChangesetAsync(licenseGuid, options), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Get specific project changeset. Changeset must be registered for user
        /// whose userguid is supplied with the license. Current user must have
        /// elevated permission and the project must not have disabled elevated
        /// permission (via the DisableElevatedPermission setting in settings API)
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID.
        /// </param>
        /// <param name='options'>
        /// For details. Change object type must be "edit" or "warning" or "error".
        /// "ChangeSetGuid" is required for changeset to be retrived.
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<ChangesetV2> GetProjectChangesetAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsChangesetById options, CancellationToken cancellationToken = default)
        {
            // options must carry a ChangeSetGuid, per the parameter notes.
            using (var _result = await operations.GetProjectChangesetWithHttpMessagesAsync(licenseGuid, options, null, cancellationToken).ConfigureAwait(false))
            {
                // The changeset may be null when the service returns no body.
                return _result.Body;
            }
        }

            /// <remarks>
            /// This API clears unsynched changesets for the correct user/revit
            /// sessionid/projectinformation combination.
            /// 
            /// Changeset must be v2.
            /// 
            /// ChangesetType must be "edit", "warning", "error", "create" or "revert".
            /// 
            /// SelectedElements is an array of element details with element unique id and
            /// who's project unique id matches the UniqueId for the Project in the
            /// ProjectInfo in the ChangeSet.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='entityProjectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            /// <param name='requestOptions'>
            /// Request Options.
            /// </param>
            public static int? ClearUnsyncChangesets2(this ISoapProdApiApp operations, string licenseGuid, string entityProjectGuid, RequestOptionsClearUnsyncChangesets requestOptions)
            {
                // Blocking wrapper with no cancellation support.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ClearUnsyncChangesets2Async(licenseGuid, entityProjectGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// This API clears unsynched changesets for the correct user/revit
            /// sessionid/projectinformation combination.
            /// 
            /// Changeset must be v2.
            /// 
            /// ChangesetType must be "edit", "warning", "error", "create" or "revert".
            /// 
            /// SelectedElements is an array of element details with element unique id and
            /// who's project unique id matches the UniqueId for the Project in the
            /// ProjectInfo in the ChangeSet.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='entityProjectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            /// <param name='requestOptions'>
            /// Request Options.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> ClearUnsyncChangesets2Async(this ISoapProdApiApp operations, string licenseGuid, string entityProjectGuid, RequestOptionsClearUnsyncChangesets requestOptions, CancellationToken cancellationToken = default)
            {
                // entityProjectGuid is passed to the service separately from the request options.
                using (var _result = await operations.ClearUnsyncChangesets2WithHttpMessagesAsync(licenseGuid, entityProjectGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable result from the clear operation.
                    return _result.Body;
                }
            }

            /// <remarks>
            /// Use this api for marking changesets as synched.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='entityProjectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            /// <param name='requestOptions'>
            /// Manual List of changesetguids OR email/sessionID pair based off which
            /// changeset guids are selected. If ChangeSetGuids is supplied, that will be used
            /// as a filter instead of any UserEmail + SessionId pairs. If none of the above
            /// are supplied, then all unsynched changesets will be marked as synched.
            /// 
            /// RevertToDate is a tag by which to update any un-synched changesets for the
            /// supplied ProjectInfo.UserGuid.
            /// </param>
            public static int? MarkChangesetsAsSynched2(this ISoapProdApiApp operations, string licenseGuid, string entityProjectGuid, RequestOptionsMarkChangesetsAsSynched requestOptions)
            {
                // Per the remarks, if requestOptions supplies neither ChangeSetGuids nor an
                // email/session pair, every unsynched changeset is marked as synched. Check the
                // filter before calling.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).MarkChangesetsAsSynched2Async(licenseGuid, entityProjectGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// Use this api for marking changesets as synched.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='entityProjectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            /// <param name='requestOptions'>
            /// Manual List of changesetguids OR email/sessionID pair based off which
            /// changeset guids are selected. If ChangeSetGuids is supplied, that will be used
            /// as a filter instead of any UserEmail + SessionId pairs. If none of the above
            /// are supplied, then all unsynched changesets will be marked as synched.
            /// 
            /// RevertToDate is a tag by which to update any un-synched changesets for the
            /// supplied ProjectInfo.UserGuid.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> MarkChangesetsAsSynched2Async(this ISoapProdApiApp operations, string licenseGuid, string entityProjectGuid, RequestOptionsMarkChangesetsAsSynched requestOptions, CancellationToken cancellationToken = default)
            {
                // ConfigureAwait(false), and the response is disposed after the body has been
                // read.
                using (var _result = await operations.MarkChangesetsAsSynched2WithHttpMessagesAsync(licenseGuid, entityProjectGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The result may be null; a non-null value is the service's status code.
                    return _result.Body;
                }
            }

        /// <remarks>
        /// Use this API to add, update or clear id dictionary entries in the
        /// associated project search dataset. Must supply both the project guid and
        /// the dictionary details including the dictionary.
        /// 
        /// - WillReplaceExistingDictionaries: Optional, when set to true, will
        /// delete any existing dictionaries of the same kinds. Previously stored
        /// dictionaries of the same kind that are not also provided by the client
        /// will be permanently deleted. Only use when syncing the entire local
        /// project with the updated dictionaries. Depending on size, this can take a
        /// while (ie 15 seconds for approximately 100k words).
        /// 
        /// - Data can optionally supplied to replace dictinary entries for a
        /// particular specified kind in the dictionaries list. Both the Kind must be
        /// supplied and the data associated with the dictionary. If none of the
        /// dictionaries passed in match the kinds already stored, a non-error value
        /// of -5 will be returned and a fresh copy of the dictionaries will need to
        /// be pushed to the server.
        /// 
        /// - Dictionaries that are not supplied won't be altered from what is
        /// currently stored in the cloud Elastic database.
        /// 
        /// An empty dictionary can be supplied only if the
        /// WillReplaceExistingDictionaries option is set to false and a dictionary
        /// with the kind supplied already exists in the database. This is useful to
        /// update the SyncTime on a particular dictionary to indicate that a
        /// particular set of values contains no changes when syncing with the
        /// cloud. Doing so will automatically update the SyncTime on dictionary
        /// supplied to the current time. If only the Sync time is supplied, no
        /// checks are done to verify the length of the data. The SyncTime reflects
        /// the datetime the dictionary was supplied with the current time (either by
        /// the user or by using the above method of supplying an empty list of
        /// records for a specified dictionary).
        /// 
        /// Dictionaries are constrainted to being less than or equal to 35,000
        /// records total combined and less than 5MB in size in total. This
        /// corresponds with the data returned by the IdDictionary API. If either of
        /// these limits would be exceeded the dictionaries will not be saved to the
        /// database and a non-zero error code will be returned.
        /// 
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID. Must have roll=user in the payload and permission 200
        /// enabled.
        /// </param>
        /// <param name='requestIdDictionaryData'>
        /// Request data
        /// </param>
        public static int? PushIDDictionary(this ISoapProdApiApp operations, string licenseGuid, RequestIdDictionaryData requestIdDictionaryData)
        {
            // Per the remarks, a return of -5 is not an error: it means no stored dictionary kinds
            // matched, and a full fresh copy must be pushed. Any other non-zero value means the
            // limits were exceeded and nothing was saved.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).PushIDDictionaryAsync(licenseGuid, requestIdDictionaryData), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// Use this API to add, update or clear id dictionary entries in the
        /// associated project search dataset. Must supply both the project guid and
        /// the dictionary details including the dictionary.
        /// 
        /// - WillReplaceExistingDictionaries: Optional, when set to true, will
        /// delete any existing dictionaries of the same kinds. Previously stored
        /// dictionaries of the same kind that are not also provided by the client
        /// will be permanently deleted. Only use when syncing the entire local
        /// project with the updated dictionaries. Depending on size, this can take
        /// a while (ie 15 seconds for approximately 100k words).
        /// 
        /// - Data can optionally supplied to replace dictinary entries for a
        /// particular specified kind in the dictionaries list. Both the Kind must be
        /// supplied and the data associated with the dictionary. If none of the
        /// dictionaries passed in match the kinds already stored, a non-error value
        /// of -5 will be returned and a fresh copy of the dictionaries will need to
        /// be pushed to the server.
        /// 
        /// - Dictionaries that are not supplied won't be altered from what is
        /// currently stored in the cloud Elastic database.
        /// 
        /// An empty dictionary can be supplied only if the
        /// WillReplaceExistingDictionaries option is set to false and a dictionary
        /// with the kind supplied already exists in the database. This is useful to
        /// update the SyncTime on a particular dictionary to indicate that a
        /// particular set of values contains no changes when syncing with the
        /// cloud. Doing so will automatically update the SyncTime on dictionary
        /// supplied to the current time. If only the Sync time is supplied, no
        /// checks are done to verify the length of the data. The SyncTime reflects
        /// the datetime the dictionary was supplied with the current time (either by
        /// the user or by using the above method of supplying an empty list of
        /// records for a specified dictionary).
        /// 
        /// Dictionaries are constrainted to being less than or equal to 35,000
        /// records total combined and less than 5MB in size in total. This
        /// corresponds with the data returned by the IdDictionary API. If either of
        /// these limits would be exceeded the dictionaries will not be saved to the
        /// database and a non-zero error code will be returned.
        /// 
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License file ID. Must have roll=user in the payload and permission 200
        /// enabled.
        /// </param>
        /// <param name='requestIdDictionaryData'>
        /// Request data
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<int?> PushIDDictionaryAsync(this ISoapProdApiApp operations, string licenseGuid, RequestIdDictionaryData requestIdDictionaryData, CancellationToken cancellationToken = default)
        {
            // When WillReplaceExistingDictionaries is true, stored dictionaries of the same kind
            // that are left out of this request are permanently deleted.
            using (var _result = await operations.PushIDDictionaryWithHttpMessagesAsync(licenseGuid, requestIdDictionaryData, null, cancellationToken).ConfigureAwait(false))
            {
                // Callers must distinguish a null result, -5, and other non-zero codes.
                return _result.Body;
            }
        }

            /// <remarks>
            /// ProjectGuid is required and must be associated with the user the license
            /// was issued for. The user must have project admin permission. The project
            /// cannot be DisableElevatedPermission in settings.
            /// 
            /// Updated when users pushes new ID dictionary (on open). Limited to 100,000
            /// words per project, total for all languages.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='projectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            public static IDDictionaryInfo GetIDDictionary(this ISoapProdApiApp operations, string licenseGuid, string projectGuid)
            {
                // Blocking form. The service requires project admin permission for this call.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetIDDictionaryAsync(licenseGuid, projectGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// ProjectGuid is required and must be associated with the user the license
            /// was issued for. The user must have project admin permission. The project
            /// cannot be DisableElevatedPermission in settings.
            /// 
            /// Updated when users pushes new ID dictionary (on open). Limited to 100,000
            /// words per project, total for all languages.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='projectGuid'>
            /// Project UniqueId (GuidId).
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IDDictionaryInfo> GetIDDictionaryAsync(this ISoapProdApiApp operations, string licenseGuid, string projectGuid, CancellationToken cancellationToken = default)
            {
                // Only the license and project guid are sent, with null custom headers.
                using (var _result = await operations.GetIDDictionaryWithHttpMessagesAsync(licenseGuid, projectGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The dictionary info may be null when no body is returned.
                    return _result.Body;
                }
            }

            /// <remarks>
            /// Use this API to start a new revit session.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='requestOptions'>
            /// Request options.
            /// </param>
            public static string LogNewRevitSession(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsLogRevitSession requestOptions)
            {
                // The blocking form returns the session identifier string from the service.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogNewRevitSessionAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// Use this API to start a new revit session.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License file ID.
            /// </param>
            /// <param name='requestOptions'>
            /// Request options.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<string> LogNewRevitSessionAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsLogRevitSession requestOptions, CancellationToken cancellationToken = default)
            {
                // Response disposal and ConfigureAwait(false) follow the same pattern as the other
                // calls.
                using (var _result = await operations.LogNewRevitSessionWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The string body may be null. Callers should not assume a session was created
                    // without checking it.
                    return _result.Body;
                }
            }

        /// <remarks>
        /// This API logs and starts a new user session usually after a new project is
        /// opened or a user identification mismatch has been notified by the client
        /// 
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License Grant
        /// </param>
        /// <param name='requestOptions'>
        /// Options
        /// </param>
        public static string LogNewUserSession(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsLogUserSession requestOptions)
        {
            // Blocking wrapper, run on the thread pool.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).LogNewUserSessionAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <remarks>
        /// This API logs and starts a new user session usually after a new project is
        /// opened or a user identification mismatch has been notified by the client
        /// 
        /// </remarks>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// License Grant
        /// </param>
        /// <param name='requestOptions'>
        /// Options
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async System.Threading.Tasks.Task<string> LogNewUserSessionAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsLogUserSession requestOptions, CancellationToken cancellationToken = default)
        {
            // Custom headers are null. The response is disposed once the body has been read.
            using (var _result = await operations.LogNewUserSessionWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The returned string is the body as the service sent it.
                return _result.Body;
            }
        }

            /// <remarks>
            /// Returns every user session, active or not started by this project on any
            /// device
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
            /// Select first and last day. Also provide project guid.
            /// </param>
            public static IList<ProjectSession> GetProjectSessions(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectRelatedDetails requestOptions)
            {
                // Blocking form; the date range and project guid travel in requestOptions.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectSessionsAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// Returns every user session, active or not started by this project on any
            /// device
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
            /// Select first and last day. Also provide project guid.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<ProjectSession>> GetProjectSessionsAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, CancellationToken cancellationToken = default)
            {
                // The same options type is used by the closed-session and time-to-sync calls.
                using (var _result = await operations.GetProjectSessionsWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list may be null or empty.
                    return _result.Body;
                }
            }

            /// <remarks>
            /// Returns the last couple of project sessions that started before a new
            /// user session was started by the user making the call
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
            /// Select user. First and last day. Also provide project guid.
            /// </param>
            public static IList<ProjectSession> GetClosedProjectSessions(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectRelatedDetails requestOptions)
            {
                // Blocking wrapper with no cancellation support.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetClosedProjectSessionsAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// Returns the last couple of project sessions that started before a new
            /// user session was started by the user making the call
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
            /// Select user. First and last day. Also provide project guid.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<ProjectSession>> GetClosedProjectSessionsAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, CancellationToken cancellationToken = default)
            {
                // The same request options type as GetProjectSessions, plus the user selection
                // described in the remarks.
                using (var _result = await operations.GetClosedProjectSessionsWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // Nullable list result.
                    return _result.Body;
                }
            }

            /// <remarks>
            /// Returns project sessions which indicate changesets that were un-synched
            /// in the last couple of hours. Any sessions that were not closed, last
            /// changeset within 4 hours is used.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
            /// Select user. First and last day. Also provide project guid.
            /// </param>
            public static IList<ActivityFeed> GetProjectTimeToSync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectRelatedDetails requestOptions)
            {
                // Per the remarks, the service uses a four-hour window of recent changesets for
                // sessions that were not closed. The blocking form passes CancellationToken.None.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectTimeToSyncAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <remarks>
            /// Returns project sessions which indicate changesets that were un-synched
            /// in the last couple of hours. Any sessions that were not closed, last
            /// changeset within 4 hours is used.
            /// 
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='requestOptions'>
            /// Select user. First and last day. Also provide project guid.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<ActivityFeed>> GetProjectTimeToSyncAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, CancellationToken cancellationToken = default)
            {
                // ConfigureAwait(false), and the response is disposed after the body has been
                // read.
                using (var _result = await operations.GetProjectTimeToSyncWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The activity feed list may be null or empty.
                    return _result.Body;
                }
            }

    }
}
