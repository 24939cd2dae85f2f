using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Soap.Models;

namespace Soap
{
    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// Gets all MIC saved types
            /// </summary>
            /// <param name='identificationToken'>
            /// </param>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <returns>
            /// The response model for model type MICSavedTypeInfo
            /// </returns>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<System.Collections.Generic.IList<Soap.Models.MICSavedTypeInfo>> GetAllMICSavedTypesAsync(this ISoapProdApiApp operations, string identificationToken, CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) lets the continuation run on any thread. This is what
                // keeps the blocking wrappers from waiting on a context they themselves hold.
                using (var _result = await operations.GetAllMICSavedTypesWithHttpMessagesAsync(identificationToken, null, cancellationToken).ConfigureAwait(false))
                {
                    // The response object is disposed when the using block ends, which releases
                    // the HTTP request and response messages. Body has already been deserialized,
                    // so returning it from inside the block is fine.
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='mICSavedTypeCollection'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static int? AddUpdateMICSavedTypes(this ISoapProdApiApp operations, Soap.Models.MICSavedTypeCollection mICSavedTypeCollection)
            {
                // This blocking wrapper starts the async call on the thread pool through
                // TaskScheduler.Default, so its awaits never resume on the caller's
                // synchronization context. Blocking a UI thread on the async method directly could
                // then deadlock. The same pattern is used by every blocking method in this class.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddUpdateMICSavedTypesAsync(mICSavedTypeCollection), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='mICSavedTypeCollection'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<int?> AddUpdateMICSavedTypesAsync(this ISoapProdApiApp operations, Soap.Models.MICSavedTypeCollection mICSavedTypeCollection, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The result is nullable, so callers must handle a null Body as well as a number.
                using (var _result = await operations.AddUpdateMICSavedTypesWithHttpMessagesAsync(mICSavedTypeCollection, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsCreateOTP'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static string CreateOTP(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsCreateOTP requestOptionsCreateOTP)
            {
                // Runs CreateOTPAsync on the thread pool and blocks until it finishes. Exceptions
                // from the service surface unwrapped.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).CreateOTPAsync(licenseGuid, requestOptionsCreateOTP), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsCreateOTP'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<string> CreateOTPAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsCreateOTP requestOptionsCreateOTP, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Both the license GUID and the request options are forwarded unchanged. Any
                // checking of them is left to the generated WithHttpMessages method or the
                // service.
                using (var _result = await operations.CreateOTPWithHttpMessagesAsync(licenseGuid, requestOptionsCreateOTP, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsUseOTP'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static bool? UseOTPIfValid(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsUseOTP requestOptionsUseOTP)
            {
                // The blocking result is a bool? rather than a bool, so a null from the service
                // reaches the caller as null, not false.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UseOTPIfValidAsync(licenseGuid, requestOptionsUseOTP), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsUseOTP'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<bool?> UseOTPIfValidAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsUseOTP requestOptionsUseOTP, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The nullable result from the response body is returned as is. A null is not
                // turned into false here.
                using (var _result = await operations.UseOTPIfValidWithHttpMessagesAsync(licenseGuid, requestOptionsUseOTP, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='includeFamilies'>
            /// </param>
            /// <param name='includeProject'>
            /// True if User selected "Include Project Content in Report" option</param>
            /// <param name='includeSharedParameterTransitiveMappings'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static IList<Soap.Models.ProjectInfo> GetProjectRecords(this ISoapProdApiApp operations, string licenseGuid, bool includeFamilies, bool includeProject, bool? includeSharedParameterTransitiveMappings = default(bool?))
            {
                // The optional transitive-mappings flag keeps its null default through the
                // wrapper, so omitting it and passing null behave the same.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectRecordsAsync(licenseGuid, includeFamilies, includeProject, includeSharedParameterTransitiveMappings), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='includeFamilies'>
            /// </param>
            /// <param name='includeProject'>
            /// True if User selected "Include Project Content in Report" option</param>
            /// <param name='includeSharedParameterTransitiveMappings'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<IList<Soap.Models.ProjectInfo>> GetProjectRecordsAsync(this ISoapProdApiApp operations, string licenseGuid, bool includeFamilies, bool includeProject, bool? includeSharedParameterTransitiveMappings = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
            {
                // All three include flags are forwarded in the same order as the parameters.
                // Swapping includeFamilies and includeProject here would compile without warning,
                // since both are bool.
                using (var _result = await operations.GetProjectRecordsWithHttpMessagesAsync(licenseGuid, includeFamilies, includeProject, includeSharedParameterTransitiveMappings, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsGetProejctRecords'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static PagedTokenResponseSkipTakeProjectInfo GetProjectRecordsPaged(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetProjectRecords requestOptionsGetProejctRecords, string workspaceGuid = default(string))
            {
                // Here workspaceGuid defaults to null and is forwarded as is. The same request
                // options are used whether or not a workspace is given.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectRecordsPagedAsync(licenseGuid, requestOptionsGetProejctRecords, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsGetProejctRecords'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<PagedTokenResponseSkipTakeProjectInfo> GetProjectRecordsPagedAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetProjectRecords requestOptionsGetProejctRecords, string workspaceGuid = default(string), CancellationToken cancellationToken = default(CancellationToken))
            {
                // Returns the paged body exactly as received. Any continuation token inside it is
                // up to the caller to send back for the next page.
                using (var _result = await operations.GetProjectRecordsPagedWithHttpMessagesAsync(licenseGuid, requestOptionsGetProejctRecords, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='requestOptionsGetProejctRecords'>
            /// </param>
            /// <param name='workspaceGuid'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <returns>
            /// The body of the response for model type CustomPagedProjectsSearchResultProjectInfo
            /// </returns>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            /// <exception cref="Microsoft.Rest.SerializationException">
            /// Thrown when unable to deserialize the response
            /// </exception>
            public static async Task<Soap.Models.CustomPagedProjectsSearchResultProjectInfo> GetProjectRecordsPagedFromSearchIndexAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetProjectRecords requestOptionsGetProejctRecords, string workspaceGuid = null, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The response type is written out in full here rather than with var. The effect
                // is the same as the other methods: dispose after reading Body.
                using (Microsoft.Rest.HttpOperationResponse<Soap.Models.CustomPagedProjectsSearchResultProjectInfo> _result = await operations.GetProjectRecordsPagedFromSearchIndexWithHttpMessagesAsync(licenseGuid, requestOptionsGetProejctRecords, workspaceGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// Blocking form of GetProjectRecordsPagedFromSearchIndexAsync. It follows the same
            /// thread-pool pattern as the other wrappers, so it cannot be cancelled and rethrows
            /// service errors unwrapped.
            /// </summary>
            public static CustomPagedProjectsSearchResultProjectInfo GetProjectRecordsPagedFromSearchIndex(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetProjectRecords requestOptionsGetProejctRecords, string workspaceGuid = default(string))
            {
                // workspaceGuid is forwarded even when it is null. The async method declares null
                // as its own default, so both paths agree.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectRecordsPagedFromSearchIndexAsync(licenseGuid, requestOptionsGetProejctRecords, workspaceGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectCookieGuid'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static Soap.Models.ProjectSettings GetProjectSettings(this ISoapProdApiApp operations, string licenseGuid, string projectCookieGuid)
            {
                // Blocking wrapper for GetProjectSettingsAsync. The project cookie GUID is passed
                // straight through with no checks at this layer.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectSettingsAsync(licenseGuid, projectCookieGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectCookieGuid'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<Soap.Models.ProjectSettings> GetProjectSettingsAsync(this ISoapProdApiApp operations, string licenseGuid, string projectCookieGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The settings object comes back as deserialized. If the service returns no body,
                // this may be null.
                using (var _result = await operations.GetProjectSettingsWithHttpMessagesAsync(licenseGuid, projectCookieGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static Soap.Models.ProjectSettings GetProjectSettings2(this ISoapProdApiApp operations, string licenseGuid, string projectCookieGuid)
            {
                // Blocking wrapper for GetProjectSettings2Async. It takes the same arguments and
                // returns the same type as GetProjectSettings, but it calls a separate operation.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectSettings2Async(licenseGuid, projectCookieGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<Soap.Models.ProjectSettings> GetProjectSettings2Async(this ISoapProdApiApp operations, string licenseGuid, string projectCookieGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // This calls the GetProjectSettings2 operation, not GetProjectSettings. Switching
                // between them changes which service call is made, even though the signatures
                // match.
                using (var _result = await operations.GetProjectSettings2WithHttpMessagesAsync(licenseGuid, projectCookieGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectCookieGuid'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static IList<string> GetProjectAdminEmails(this ISoapProdApiApp operations, string licenseGuid, string projectCookieGuid)
            {
                // Blocking wrapper that returns the admin e-mail list for a single project cookie.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectAdminEmailsAsync(licenseGuid, projectCookieGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectCookieGuid'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<IList<string>> GetProjectAdminEmailsAsync(this ISoapProdApiApp operations, string licenseGuid, string projectCookieGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The list is returned as received. Nothing here removes duplicates or filters out
                // empty entries.
                using (var _result = await operations.GetProjectAdminEmailsWithHttpMessagesAsync(licenseGuid, projectCookieGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectGuids'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static IDictionary<string, IList<string>> GetAdminEmailsForProjects(this ISoapProdApiApp operations, string licenseGuid, IList<string> projectGuids)
            {
                // Blocking wrapper for the batch lookup. All project GUIDs go to the service in
                // one request.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAdminEmailsForProjectsAsync(licenseGuid, projectGuids), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectGuids'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<IDictionary<string, IList<string>>> GetAdminEmailsForProjectsAsync(this ISoapProdApiApp operations, string licenseGuid, IList<string> projectGuids, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The dictionary is returned as is. Which keys are present for projects that are
                // unknown or have no admins depends entirely on the service.
                using (var _result = await operations.GetAdminEmailsForProjectsWithHttpMessagesAsync(licenseGuid, projectGuids, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectAdminEmail'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static IList<string> GetProjectCookiesForProjectAdmin(this ISoapProdApiApp operations, string licenseGuid, string projectAdminEmail)
            {
                // Blocking wrapper for the reverse lookup from an admin e-mail to that admin's
                // project cookies.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectCookiesForProjectAdminAsync(licenseGuid, projectAdminEmail), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectAdminEmail'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<IList<string>> GetProjectCookiesForProjectAdminAsync(this ISoapProdApiApp operations, string licenseGuid, string projectAdminEmail, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The e-mail is forwarded exactly as given. Any trimming or case handling happens
                // elsewhere, not here.
                using (var _result = await operations.GetProjectCookiesForProjectAdminWithHttpMessagesAsync(licenseGuid, projectAdminEmail, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='projectCookie'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static Soap.Models.ProjectInfo GetProjectInfoByCookie(this ISoapProdApiApp operations, string licenseGuid, string projectCookie)
            {
                // Blocking wrapper that fetches one project record by its cookie.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectInfoByCookieAsync(licenseGuid, projectCookie), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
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
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>

            public static async Task<Soap.Models.ProjectInfo> GetProjectInfoByCookieAsync(this ISoapProdApiApp operations, string licenseGuid, string projectCookie, CancellationToken cancellationToken = default(CancellationToken))
            {
                using (var _result = await operations.GetProjectInfoByCookieWithHttpMessagesAsync(licenseGuid, projectCookie, null, cancellationToken).ConfigureAwait(false))
                {
                    // A null Body is passed through to the caller unchanged.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Blocking form of UpdateArchiveFlagByProjectCookieAsync. Passing setAsArchived as
            /// false sends the same request with the flag cleared.
            /// </summary>
            public static IList<Soap.Models.ProjectInfo> UpdateArchiveFlagByProjectCookie(this ISoapProdApiApp operations, string licenseGuid, bool setAsArchived, string userName, IList<string> projectCookieList)
            {
                // The user name and the cookie list are forwarded as separate arguments. The V2
                // method below sends them together in one request option object instead.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateArchiveFlagByProjectCookieAsync(licenseGuid, setAsArchived, userName, projectCookieList), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Sets or clears the archive flag for every cookie in the list with one service call.
            /// It returns the project records produced by the service.
            /// </summary>
            public static async Task<IList<Soap.Models.ProjectInfo>> UpdateArchiveFlagByProjectCookieAsync(this ISoapProdApiApp operations, string licenseGuid, bool setAsArchived, string userName, IList<string> projectCookieList, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Arguments are forwarded in the order licenseGuid, setAsArchived, userName,
                // projectCookieList, which must match the order of the generated method.
                using (var _result = await operations.UpdateArchiveFlagByProjectCookieWithHttpMessagesAsync(licenseGuid, setAsArchived, userName, projectCookieList, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }
    /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='setAsArchived'>
            /// </param>
            /// <param name='requestOption'>
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static IList<Soap.Models.ProjectInfo> UpdateArchiveFlagByProjectCookieV2(this ISoapProdApiApp operations, string licenseGuid, bool setAsArchived, Soap.Models.RequestOptionUserNameAndProjectCookies requestOption)
            {
                // Blocking wrapper for the V2 archive update, which carries the user name and
                // cookies in one request option object.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateArchiveFlagByProjectCookieV2Async(licenseGuid, setAsArchived, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// </param>
            /// <param name='setAsArchived'>
            /// </param>
            /// <param name='requestOption'>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            /// <exception cref="Microsoft.Rest.HttpOperationException">
            /// Thrown when the operation returned an invalid status code
            /// </exception>
            public static async Task<IList<Soap.Models.ProjectInfo>> UpdateArchiveFlagByProjectCookieV2Async(this ISoapProdApiApp operations, string licenseGuid, bool setAsArchived, Soap.Models.RequestOptionUserNameAndProjectCookies requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The request option object is sent as given, and its contents are not checked
                // here.
                using (var _result = await operations.UpdateArchiveFlagByProjectCookieV2WithHttpMessagesAsync(licenseGuid, setAsArchived, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    return _result.Body;
                }
            }

        /// <summary>
        /// Blocking form of UpdateMapsetByProjectCookieAsync. mapsetId is a non-nullable int, so
        /// this signature cannot express "no mapping set".
        /// </summary>
        public static IList<Soap.Models.ProjectInfo> UpdateMapsetByProjectCookie(this ISoapProdApiApp operations, string licenseGuid, int mapsetId, string userName, IList<string> projectCookieList)
        {
            // Thread-pool wrapper with no cancellation. Errors from the service surface directly
            // as HttpOperationException.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateMapsetByProjectCookieAsync(licenseGuid, mapsetId, userName, projectCookieList), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='mapsetId'>
        /// </param>
        /// <param name='userName'>
        /// </param>
        /// <param name='projectCookieList'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        /// <exception cref="Microsoft.Rest.HttpOperationException">
        /// Thrown when the operation returned an invalid status code
        /// </exception>
        public static async Task<IList<Soap.Models.ProjectInfo>> UpdateMapsetByProjectCookieAsync(this ISoapProdApiApp operations, string licenseGuid, int mapsetId, string userName, IList<string> projectCookieList, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Applies the one mapsetId to every project cookie in the list with a single request.
            using (var _result = await operations.UpdateMapsetByProjectCookieWithHttpMessagesAsync(licenseGuid, mapsetId, userName, projectCookieList, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='mapsetId'>
        /// </param>
        /// <param name='requestOption'>
        /// </param>
        /// <exception cref="Microsoft.Rest.HttpOperationException">
        /// Thrown when the operation returned an invalid status code
        /// </exception>
        public static IList<Soap.Models.ProjectInfo> UpdateMapsetByProjectCookieV2(this ISoapProdApiApp operations, string licenseGuid, int mapsetId, Soap.Models.RequestOptionUserNameAndProjectCookies requestOption)
        {
            // Blocking wrapper for the V2 mapping-set update, which uses the combined
            // user-name-and-cookies request option.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateMapsetByProjectCookieV2Async(licenseGuid, mapsetId, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='mapsetId'>
        /// </param>
        /// <param name='requestOption'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        /// <exception cref="Microsoft.Rest.HttpOperationException">
        /// Thrown when the operation returned an invalid status code
        /// </exception>
        public static async Task<IList<Soap.Models.ProjectInfo>> UpdateMapsetByProjectCookieV2Async(this ISoapProdApiApp operations, string licenseGuid, int mapsetId, Soap.Models.RequestOptionUserNameAndProjectCookies requestOption, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Arguments are forwarded in the order of the generated V2 method.
            using (var _result = await operations.UpdateMapsetByProjectCookieV2WithHttpMessagesAsync(licenseGuid, mapsetId, requestOption, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }

        /// <summary>
        /// Blocking form of UpdateProjectSettingsByProjectCookiesAsync. It sends whole ProjectInfo
        /// records, not just cookies.
        /// </summary>
        public static int? UpdateProjectSettingsByProjectCookies(this ISoapProdApiApp operations, string licenseGuid, IList<Soap.Models.ProjectInfo> projectInfoList)
        {
            // The result is a nullable int. A null body reaches the caller as null.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateProjectSettingsByProjectCookiesAsync(licenseGuid, projectInfoList), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='projectInfoList'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        /// <exception cref="Microsoft.Rest.HttpOperationException">
        /// Thrown when the operation returned an invalid status code
        /// </exception>

        public static async Task<int?> UpdateProjectSettingsByProjectCookiesAsync(this ISoapProdApiApp operations, string licenseGuid, IList<Soap.Models.ProjectInfo> projectInfoList, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The full projectInfoList is sent in one request, and the returned int? is passed
            // back unchanged.
            using (var _result = await operations.UpdateProjectSettingsByProjectCookiesWithHttpMessagesAsync(licenseGuid, projectInfoList, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
        /// <summary>
        /// Blocking form of UnregisterProjectsByCookieAsync. It cannot be cancelled once it has
        /// started.
        /// </summary>
        public static IList<Soap.Models.ProjectInfo> UnregisterProjectsByCookie(this ISoapProdApiApp operations, string licenseGuid, string userName, IList<string> projectCookieList)
        {
            // Runs on the thread pool, so calling this from a UI thread blocks that thread but
            // does not deadlock it.
            return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UnregisterProjectsByCookieAsync(licenseGuid, userName, projectCookieList), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
        }

        /// <summary>
        /// </summary>
        /// <param name='operations'>
        /// The operations group for this extension method.
        /// </param>
        /// <param name='licenseGuid'>
        /// </param>
        /// <param name='userName'>
        /// </param>
        /// <param name='projectCookieList'>
        /// </param>
        /// <param name='cancellationToken'>
        /// The cancellation token.
        /// </param>
        /// <exception cref="Microsoft.Rest.HttpOperationException">
        /// Thrown when the operation returned an invalid status code
        /// </exception>
        public static async Task<IList<Soap.Models.ProjectInfo>> UnregisterProjectsByCookieAsync(this ISoapProdApiApp operations, string licenseGuid, string userName, IList<string> projectCookieList, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unregisters every cookie in the list with one call. It returns whatever project
            // records the service sends back.
            using (var _result = await operations.UnregisterProjectsByCookieWithHttpMessagesAsync(licenseGuid, userName, projectCookieList, null, cancellationToken).ConfigureAwait(false))
            {
                return _result.Body;
            }
        }
    }
}
