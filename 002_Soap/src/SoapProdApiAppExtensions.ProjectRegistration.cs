namespace Soap
{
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
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='requestOption'>
        /// </param>
        public static IList<ProjectInfo> UnregisterProjectsByCookieV2(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption)
        {
            // Blocks the caller until the call finishes. The async call is started on the thread
            // pool through TaskScheduler.Default rather than awaited in place, so its
            // continuations never need the caller's synchronization context. Without this hop, a
            // caller on the WPF or Revit UI thread that blocks here could deadlock waiting for a
            // continuation queued to that same thread. StartNew returns Task<Task<T>>, and Unwrap
            // turns it into a Task<T> that completes only when the inner call completes.
            // GetAwaiter().GetResult() rethrows the original exception instead of wrapping it in
            // an AggregateException, as Result or Wait would. CancellationToken.None means this
            // synchronous form cannot be cancelled.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UnregisterProjectsByCookieV2Async(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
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
        public static async Task<IList<ProjectInfo>> UnregisterProjectsByCookieV2Async(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the rest of this method off the caller's context, which
            // the blocking wrappers above rely on. Passing null for the custom headers sends the
            // request with no extra headers. The using block disposes the response wrapper and its
            // HTTP messages as soon as the body has been taken, even if the caller abandons the
            // result.
            using (var _result = await operations.UnregisterProjectsByCookieV2WithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
            {
                // Body is already deserialized by the time the response is returned, so it stays
                // usable after the wrapper is disposed. It may be null when the service returns an
                // empty payload, so callers must check before use.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='userName'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        public static IList<ProjectInfo> ReregisterProjectsByCookie(this ISoapProdApiApp operations, string licenseGuid, string userName, string projectCookie)
        {
            // Same thread-pool hop as the other blocking wrappers, so a UI-thread caller cannot
            // deadlock. Exceptions surface unwrapped through GetResult, and the call cannot be
            // cancelled.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ReregisterProjectsByCookieAsync(licenseGuid, userName, projectCookie), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='userName'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<IList<ProjectInfo>> ReregisterProjectsByCookieAsync(this ISoapProdApiApp operations, string licenseGuid, string userName, string projectCookie, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The user name and cookie go through as given, with no checks here. Empty or null
            // values reach the service unchanged.
            using (var _result = await operations.ReregisterProjectsByCookieWithHttpMessagesAsync(licenseGuid, userName, projectCookie, null, cancellationToken).ConfigureAwait(false))
            {
                // The list may be null or empty. An empty list is a valid reply and is not treated
                // as an error here.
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
        public static IList<ProjectInfo> DeactivateProjectsByCookie(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption)
        {
            // Blocks on a thread-pool task, as in the other synchronous wrappers. The operations
            // object is passed as the task state and cast back inside the lambda.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeactivateProjectsByCookieAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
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
        public static async Task<IList<ProjectInfo>> DeactivateProjectsByCookieAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response is disposed right after the body is read, so no stream or message is
            // held past this call.
            using (var _result = await operations.DeactivateProjectsByCookieWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
            {
                // The returned list is the service's view of the affected projects and may be
                // null.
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
        public static IList<ProjectInfo> ActivateProjectsByCookie(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption)
        {
            // Blocking wrapper with no cancellation. Use the Async form when cancellation or a
            // non-blocking call is needed.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ActivateProjectsByCookieAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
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
        public static async Task<IList<ProjectInfo>> ActivateProjectsByCookieAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) matters here, as in every Async method in this class, for the
            // blocking wrappers to stay deadlock-free.
            using (var _result = await operations.ActivateProjectsByCookieWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
            {
                // The list may be null or empty.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static DocumentGuidVerificationResult VerifyDocumentGuid2(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, string workspaceGuid, RequestOptionsVerifyDocumentGuid requestOptions)
        {
            // Blocking wrapper over VerifyDocumentGuid2Async, with the same thread-pool hop and
            // unwrapped exceptions.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).VerifyDocumentGuid2Async(licenseGuid, projectCookie, workspaceGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<DocumentGuidVerificationResult> VerifyDocumentGuid2Async(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, string workspaceGuid, RequestOptionsVerifyDocumentGuid requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // All four arguments are forwarded unchanged, with no headers added.
            using (var _result = await operations.VerifyDocumentGuid2WithHttpMessagesAsync(licenseGuid, projectCookie, workspaceGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The verification result may be null when the body is empty.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static DocumentGuidVerificationResult VerifyDocumentGuid3(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, string workspaceGuid, RequestOptionsVerifyDocumentGuid requestOptions)
        {
            // Blocking wrapper over VerifyDocumentGuid3Async. It takes the same arguments as the
            // version 2 call but goes to a different operation.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).VerifyDocumentGuid3Async(licenseGuid, projectCookie, workspaceGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<DocumentGuidVerificationResult> VerifyDocumentGuid3Async(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, string workspaceGuid, RequestOptionsVerifyDocumentGuid requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response wrapper is disposed after the body is read.
            using (var _result = await operations.VerifyDocumentGuid3WithHttpMessagesAsync(licenseGuid, projectCookie, workspaceGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The result may be null.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='newProjectCookie'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static ProjectInfo RegisterNewDocument2(this ISoapProdApiApp operations, string licenseGuid, string newProjectCookie, RequestOptionsRegisterNewDocument requestOptions)
        {
            // Blocking wrapper over RegisterNewDocument2Async, with no cancellation.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RegisterNewDocument2Async(licenseGuid, newProjectCookie, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='newProjectCookie'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<ProjectInfo> RegisterNewDocument2Async(this ISoapProdApiApp operations, string licenseGuid, string newProjectCookie, RequestOptionsRegisterNewDocument requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The new cookie is passed through as given. Nothing here checks it for uniqueness.
            using (var _result = await operations.RegisterNewDocument2WithHttpMessagesAsync(licenseGuid, newProjectCookie, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The created project record may be null.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='newProjectCookie'>
        /// </param>
        /// <param name='explicitRegistration'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static ProjectInfo RegisterNewDocument3(this ISoapProdApiApp operations, string licenseGuid, string newProjectCookie, bool explicitRegistration, RequestOptionsRegisterNewDocument requestOptions)
        {
            // Blocking wrapper. The explicitRegistration flag is captured by the lambda along with
            // the other arguments.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RegisterNewDocument3Async(licenseGuid, newProjectCookie, explicitRegistration, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='newProjectCookie'>
        /// </param>
        /// <param name='explicitRegistration'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<ProjectInfo> RegisterNewDocument3Async(this ISoapProdApiApp operations, string licenseGuid, string newProjectCookie, bool explicitRegistration, RequestOptionsRegisterNewDocument requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The flag is forwarded unchanged alongside the cookie and options.
            using (var _result = await operations.RegisterNewDocument3WithHttpMessagesAsync(licenseGuid, newProjectCookie, explicitRegistration, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The project record may be null.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='newProjectCookie'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static ProjectInfo RegisterNewDocument4(this ISoapProdApiApp operations, string licenseGuid, string newProjectCookie, RequestOptionsRegisterNewDocumentV2 requestOptions)
        {
            // Blocking wrapper over RegisterNewDocument4Async, which takes the V2 options type.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RegisterNewDocument4Async(licenseGuid, newProjectCookie, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='newProjectCookie'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<ProjectInfo> RegisterNewDocument4Async(this ISoapProdApiApp operations, string licenseGuid, string newProjectCookie, RequestOptionsRegisterNewDocumentV2 requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwards the V2 options with no extra headers.
            using (var _result = await operations.RegisterNewDocument4WithHttpMessagesAsync(licenseGuid, newProjectCookie, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The project record may be null.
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
        public static ProjectInfo GetMatchingRegistrationRecord(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsVerifyDocumentGuid requestOptions)
        {
            // Blocking wrapper over GetMatchingRegistrationRecordAsync.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetMatchingRegistrationRecordAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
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
        public static async Task<ProjectInfo> GetMatchingRegistrationRecordAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsVerifyDocumentGuid requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Reuses the verify-document options type as the request.
            using (var _result = await operations.GetMatchingRegistrationRecordWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // A null body comes back as null, not as an exception.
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
        public static MatchingRegistrationResult GetMatchingRegistrationRecord2(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsVerifyDocumentGuid requestOptions)
        {
            // Blocking wrapper over the version 2 lookup, which returns a
            // MatchingRegistrationResult instead of a ProjectInfo.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetMatchingRegistrationRecord2Async(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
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
        public static async Task<MatchingRegistrationResult> GetMatchingRegistrationRecord2Async(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsVerifyDocumentGuid requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response wrapper is disposed after the body is read.
            using (var _result = await operations.GetMatchingRegistrationRecord2WithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The result may be null.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='requestOptions'>
        /// </param>
        public static int? UpdateLastSavedInfo3(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, RequestOptionsUpdateLastSavedInfo requestOptions)
        {
            // Blocking wrapper. The nullable int is passed back as received.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateLastSavedInfo3Async(licenseGuid, projectCookie, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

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
        public static async Task<int?> UpdateLastSavedInfo3Async(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, RequestOptionsUpdateLastSavedInfo requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwards the cookie and save options unchanged.
            using (var _result = await operations.UpdateLastSavedInfo3WithHttpMessagesAsync(licenseGuid, projectCookie, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The int? may be null when the service returns no number. Callers must not assume
                // a value.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='requestOption'>
        /// </param>
        public static ProjectFeedInfo UpdateProjectRegistrationSettings(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, RequestOptionRegistrationSetting requestOption)
        {
            // Blocking wrapper over UpdateProjectRegistrationSettingsAsync.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateProjectRegistrationSettingsAsync(licenseGuid, projectCookie, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='requestOption'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<ProjectFeedInfo> UpdateProjectRegistrationSettingsAsync(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, RequestOptionRegistrationSetting requestOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response wrapper is disposed after the body is read.
            using (var _result = await operations.UpdateProjectRegistrationSettingsWithHttpMessagesAsync(licenseGuid, projectCookie, requestOption, null, cancellationToken).ConfigureAwait(false))
            {
                // The feed info may be null.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceInfo'>
        /// </param>
        public static int? UpdateWorkspaceSettings(this ISoapProdApiApp operations, string licenseGuid, WorkspaceInfo workspaceInfo)
        {
            // Blocking wrapper. The workspaceInfo object is captured by the lambda, not copied.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateWorkspaceSettingsAsync(licenseGuid, workspaceInfo), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceInfo'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<int?> UpdateWorkspaceSettingsAsync(this ISoapProdApiApp operations, string licenseGuid, WorkspaceInfo workspaceInfo, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Sends the workspace info as given, with no headers added.
            using (var _result = await operations.UpdateWorkspaceSettingsWithHttpMessagesAsync(licenseGuid, workspaceInfo, null, cancellationToken).ConfigureAwait(false))
            {
                // The int? may be null.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='includeSharedParameterTransitiveMappings'>
        /// </param>
        public static WorkspaceInfo GetWorkspaceInfo(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, bool? includeSharedParameterTransitiveMappings = default(bool?))
        {
            // Blocking wrapper. When the flag is left at its default, null is forwarded rather
            // than false.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetWorkspaceInfoAsync(licenseGuid, workspaceGuid, includeSharedParameterTransitiveMappings), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='includeSharedParameterTransitiveMappings'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<WorkspaceInfo> GetWorkspaceInfoAsync(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, bool? includeSharedParameterTransitiveMappings = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null flag is passed on as null, so whatever happens on the service side for a
            // missing flag applies.
            using (var _result = await operations.GetWorkspaceInfoWithHttpMessagesAsync(licenseGuid, workspaceGuid, includeSharedParameterTransitiveMappings, null, cancellationToken).ConfigureAwait(false))
            {
                // The workspace info may be null.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='includeSharedParameterTransitiveMappings'>
        /// </param>
        public static WorkspaceInfo GetWorkspaceInfo2(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, bool? includeSharedParameterTransitiveMappings = default(bool?))
        {
            // Blocking wrapper over the version 2 workspace lookup, with the same nullable flag.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetWorkspaceInfo2Async(licenseGuid, workspaceGuid, includeSharedParameterTransitiveMappings), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='workspaceGuid'>
        /// </param>
        /// <param name='includeSharedParameterTransitiveMappings'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<WorkspaceInfo> GetWorkspaceInfo2Async(this ISoapProdApiApp operations, string licenseGuid, string workspaceGuid, bool? includeSharedParameterTransitiveMappings = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // The flag is forwarded unchanged, including null.
            using (var _result = await operations.GetWorkspaceInfo2WithHttpMessagesAsync(licenseGuid, workspaceGuid, includeSharedParameterTransitiveMappings, null, cancellationToken).ConfigureAwait(false))
            {
                // The workspace info may be null.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        public static string GetWorkspaceGuidForProjectCookie(this ISoapProdApiApp operations, string licenseGuid, string projectCookie)
        {
            // Blocking wrapper with no cancellation.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetWorkspaceGuidForProjectCookieAsync(licenseGuid, projectCookie), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectCookie'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<string> GetWorkspaceGuidForProjectCookieAsync(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response wrapper is disposed after the body is read.
            using (var _result = await operations.GetWorkspaceGuidForProjectCookieWithHttpMessagesAsync(licenseGuid, projectCookie, null, cancellationToken).ConfigureAwait(false))
            {
                // The GUID comes back as a string and may be null.
                return _result.Body;
            }
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectId'>
        /// </param>
        public static int? CleanupProjectRecord(this ISoapProdApiApp operations, string licenseGuid, int projectId)
        {
            // Blocking wrapper. The projectId is an int and is sent without any range check.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).CleanupProjectRecordAsync(licenseGuid, projectId), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectId'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        public static async Task<int?> CleanupProjectRecordAsync(this ISoapProdApiApp operations, string licenseGuid, int projectId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Forwards the id unchanged. Zero or negative ids still reach the service.
            using (var _result = await operations.CleanupProjectRecordWithHttpMessagesAsync(licenseGuid, projectId, null, cancellationToken).ConfigureAwait(false))
            {
                // The int? may be null.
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
        public static ProjectSettings AddSingleAdminToProject(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsAddSingleAdminToProject requestOptions)
        {
            // Blocking wrapper over AddSingleAdminToProjectAsync.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddSingleAdminToProjectAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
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
        public static async Task<ProjectSettings> AddSingleAdminToProjectAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsAddSingleAdminToProject requestOptions, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response wrapper is disposed after the body is read.
            using (var _result = await operations.AddSingleAdminToProjectWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
            {
                // The returned settings may be null.
                return _result.Body;
            }
        }
    }
}
