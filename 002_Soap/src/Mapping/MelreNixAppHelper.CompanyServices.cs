/*
 * Wraps company-scoped calls on the shared API client: paged line pattern and system family type
 * searches, project admin settings, company logo and blob transfer, external data access, admin
 * notification emails, saved types, one-time passwords and session logging. Most methods follow
 * one shape: create an OperationTracker entry, log "Entering" through DiagnosticLogging, await
 * Instance.ApiClient with CompanyId as the scope, log "Exiting", and return the client's result.
 * The shared inputs are members of the partial class: CompanyId, Username, MICIdToken and several
 * tokens copied into outgoing requests. Three methods block on the client's task instead of
 * awaiting it. The logo and blob downloads buffer the response body into a MemoryStream, and
 * return null when CompanyId is empty or "-".
 */
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json;
using Soap.Models;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Soap.Extensions;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        /// <summary>
        /// Builds the paged line pattern query and passes it on unchanged, adding only tracing. The
        /// sort flags, include flags, search text and both continuation values go to the server as
        /// given, and workspaceGuid defaults to "-" when the caller omits it.
        /// </summary>
        public async Task<CustomPagedSearchResultCloudProperty> GetCloudLinePatternsPagedAsync(bool isSortOrderDescending, bool isSortByName, bool isSortByCreatedDate, bool isSortByAuthor, bool isIncludeGeneralLinePatterns, bool isIncludeMetricLinePatterns, bool isIncludeImperialLinePatterns, string searchText, string continuationToken, string customaPagingContinuationCode, int skip, int pageSize, System.Threading.CancellationToken cancellationToken, string workspaceGuid = "-")
        {
            // pageSize is sent as Top and skip as Skip. For example, pageSize 50 and skip 100
            // produce Top = 50 and Skip = 100. Nothing here checks these values for zero or
            // negative numbers.
            var requestOptions = new RequestOptionsGetLinePatterns
            {
                IsSortOrderDescending = isSortOrderDescending,
                IsSortByName = isSortByName,
                IsSortByCreatedDate = isSortByCreatedDate,
                IsSortByAuthor = isSortByAuthor,
                IsIncludeGeneralLinePatterns = isIncludeGeneralLinePatterns,
                IsIncludeMetricLinePatterns = isIncludeMetricLinePatterns,
                IsIncludeImperialLinePatterns = isIncludeImperialLinePatterns,

                SearchText = searchText,
                ContinuationToken = continuationToken,
                CustomaPagingContinuationCode = customaPagingContinuationCode,
                Top = pageSize,
                Skip = skip
            };

            // The same tracker entry is passed to the entry log and the exit log, so the two lines
            // for one call can be matched.
            var ot = OperationTracker.NewEntry();

            // The message is built inside a lambda, so the string is formatted only if
            // LogIfEnabled invokes it.
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(GetCloudLinePatternsPagedAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // ConfigureAwait(false) lets the rest of the method run on a thread-pool thread. The
            // thread id in the exit log can therefore differ from the one in the entry log.
            CustomPagedSearchResultCloudProperty result = await Instance.ApiClient.GetCloudLinePatternPagedAsync(CompanyId, requestOptions, workspaceGuid, cancellationToken).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(GetCloudLinePatternsPagedAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// Works like the line pattern search but builds the system family type options. It also
        /// forwards guardianPropertyKind, which may be null.
        /// </summary>
        public async Task<PagedTokenResponseCloudProperty> GetCloudSystemFamilyTypesPagedAsync(bool isSortOrderDescending, bool isSortByName, bool isSortByCreatedDate, bool isSortByAuthor, bool isIncludeGeneralSystemFamilyTypes, bool isIncludeMetricSystemFamilyTypes, bool isIncludeImperialSystemFamilyTypes, string searchText, string continuationToken, string customaPagingContinuationCode, int skip, int pageSize, System.Threading.CancellationToken cancellationToken, int? guardianPropertyKind, string workspaceGuid = "-")
        {
            // The paging fields map the same way as in the line pattern search: pageSize becomes
            // Top and skip becomes Skip.
            var requestOptions = new RequestOptionsGetSystemFamilyTypes
            {
                IsSortOrderDescending = isSortOrderDescending,
                IsSortByName = isSortByName,
                IsSortByCreatedDate = isSortByCreatedDate,
                IsSortByAuthor = isSortByAuthor,
                IsIncludeGeneralSystemFamilyTypes = isIncludeGeneralSystemFamilyTypes,
                IsIncludeMetricSystemFamilyTypes = isIncludeMetricSystemFamilyTypes,
                IsIncludeImperialSystemFamilyTypes = isIncludeImperialSystemFamilyTypes,

                SearchText = searchText,
                ContinuationToken = continuationToken,
                CustomaPagingContinuationCode = customaPagingContinuationCode,
                Top = pageSize,
                Skip = skip,

                GuardianPropertyKind = guardianPropertyKind
            };

            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(GetCloudSystemFamilyTypesPagedAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // The result is returned as the client produced it, with its token-based paging fields
            // left untouched.
            PagedTokenResponseCloudProperty result = await Instance.ApiClient.GetCloudSystemFamilyTypePagedAsync(CompanyId, requestOptions, workspaceGuid, cancellationToken).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(GetCloudSystemFamilyTypesPagedAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// Add a single admin to a project by using the specified request options asynchronously.
        /// </summary>
        /// <param name="requestOptions">Request to add a single admin to a project</param>
        public async Task<ProjectSettings> AddSingleAdminToProjectAsync(RequestOptionsAddSingleAdminToProject requestOptions)
        {
            // If the client call throws, neither the exit log nor the validator step below runs.
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(AddSingleAdminToProjectAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            ProjectSettings result = await Instance.ApiClient.AddSingleAdminToProjectAsync(CompanyId, requestOptions).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(AddSingleAdminToProjectAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // Runs EnsureCompletionValidators on the returned user interaction settings before the
            // caller sees them. Because of the null-conditional chain, the step is skipped when
            // the result or any nested part is null.
            result?.ProjectSettingsDetail?.UserInteractionSettings?.EnsureCompletionValidators();

            return result;
        }

        /// <summary>
        /// Sends the whole project list in one request and returns the client's nullable count
        /// unchanged.
        /// </summary>
        public async Task<int?> UpdateProjectSettingsForProjectsAsync(List<ProjectInfo> projectInfoList)
        {
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(UpdateProjectSettingsForProjectsAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            var result = await Instance.ApiClient.UpdateProjectSettingsByProjectCookiesAsync(CompanyId, projectInfoList).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(UpdateProjectSettingsForProjectsAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// The returned 0 only signals that the removal call finished without throwing. The
        /// client's response is not inspected.
        /// </summary>
        public async Task<int> RemoveCompanyLogoAsync()
        {
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(RemoveCompanyLogoAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // The false argument is passed as given to the client. Without ConfigureAwait(false),
            // the continuation resumes on the captured context.
            await Instance.ApiClient.RemoveCompanyLogoAsync(CompanyId, false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(RemoveCompanyLogoAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return 0;
        }

        /// <summary>
        /// Only resizedFileContent is sent. It is Base64-encoded and passed with
        /// ifOriginalLogoElseResizedLogo set to false, and the method returns 0 once the upload
        /// completes.
        /// </summary>
        public async Task<int> UploadCompanyLogoByteArrayToBlobStorageAsync(byte[] originalFileContent, byte[] resizedFileContent)
        {
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(UploadCompanyLogoByteArrayToBlobStorageAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // Convert.ToBase64String throws ArgumentNullException when resizedFileContent is null.
            await Instance.ApiClient.UploadCompanyLogoFromByteArrayWithHttpMessagesAsync(CompanyId, ifOriginalLogoElseResizedLogo: false, Convert.ToBase64String(resizedFileContent));

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(UploadCompanyLogoByteArrayToBlobStorageAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return 0;
        }

        /// <summary>
        /// Downloads the company logo into memory. It returns null when no company is set or when
        /// the response has no readable content stream.
        /// </summary>
        public async Task<MemoryStream> GetCompanyLogoAsync()
        {
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(GetCompanyLogoAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // CompanyId "-" is handled the same as an empty id. For example, with CompanyId "-"
            // the method returns null without calling the server.
            if (string.IsNullOrEmpty(CompanyId) || string.Equals(CompanyId, "-"))
            {
                return null;
            }

            var httpOperationResponse = await Instance.ApiClient.DownloadCompanyLogoWithHttpMessagesAsync(CompanyId).ConfigureAwait(false);

            // The null-conditional chain yields a null task when the response or its content is
            // missing.
            var stream = await httpOperationResponse?.Response?.Content?.ReadAsStreamAsync();

            if (stream != null)
            {
                // The body is copied into a MemoryStream so the caller gets a seekable stream that
                // does not depend on the HTTP response.
                var memoryStream = new MemoryStream();
                // CopyTo leaves the MemoryStream's Position at its end, equal to Length. A caller
                // must set Position to 0 before reading from it.
                stream.CopyTo(memoryStream);
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(GetCompanyLogoAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
                return memoryStream;
            }
            else
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(GetCompanyLogoAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
                return null;
            }
        }

        /// <summary>
        /// Same flow as the logo download, but it fetches the named blob within the company's
        /// storage scope.
        /// </summary>
        public async Task<MemoryStream> DownloadBlobAsync(string blobName)
        {
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(DownloadBlobAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // Returns null before any network call when CompanyId is null, empty or "-".
            if (string.IsNullOrEmpty(CompanyId) || string.Equals(CompanyId, "-"))
            {
                return null;
            }

            var httpOperationResponse = await Instance.ApiClient.DownloadImageFromBlobWithHttpMessagesAsync(CompanyId, blobName).ConfigureAwait(false);

            // The response content is read as a stream. The copy below is synchronous and runs on
            // whatever thread the awaited call resumed on.
            var stream = await httpOperationResponse?.Response?.Content?.ReadAsStreamAsync();

            if (stream != null)
            {
                var memoryStream = new MemoryStream();
                // After the copy, Position sits at the end of the data. For example, a 2048-byte
                // blob gives Length 2048 and Position 2048, so the reader must rewind.
                stream.CopyTo(memoryStream);
                // Logs the buffered length, which makes empty downloads visible as length 0.
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(DownloadBlobAsync)}, memoryStream length - {memoryStream.Length}, ManagedThreadId - {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
                return memoryStream;
            }
            else
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(DownloadBlobAsync)}, memoryStream - null, ManagedThreadId - {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);
                return null;
            }
        }

        /// <summary>
        /// Sends the data to the named blob as a Base64 string. A null data array makes
        /// Convert.ToBase64String throw before any request is sent.
        /// </summary>
        public async Task<bool> UploadBlobAsync(string blobName, byte[] data)
        {
            bool result = false;

            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(UploadBlobAsync)}, ManagedThreadId - {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            await Instance.ApiClient.UploadBlobWithHttpMessagesAsync(CompanyId, blobName, Convert.ToBase64String(data)).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(UploadBlobAsync)}, ManagedThreadId - {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// Deletes the named blob under the current CompanyId.
        /// </summary>
        public async Task<bool> RemoveBlobAsync(string blobName)
        {
            bool result = false;

            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(RemoveBlobAsync)}, ManagedThreadId - {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            await Instance.ApiClient.RemoveBlobAsync(CompanyId, blobName).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(RemoveBlobAsync)}, ManagedThreadId - {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// Runs synchronously even though the name ends in Async. It overwrites two fields on the
        /// caller's requestOptions before sending them.
        /// </summary>
        public ExternalDataAccessUserInfo EnableDataAccessForCompanyAsync(RequestOptionsEnableDataAccess requestOptions)
        {
            var companyLicenseGuid = CompanyId;

            // DataAccessToken is always taken from this helper's own dataAccessToken member,
            // replacing any value the caller set. UserExits is forced to false.
            requestOptions.DataAccessToken = dataAccessToken;
            requestOptions.UserExits = false;

            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(EnableDataAccessForCompanyAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // GetAwaiter().GetResult() blocks the calling thread until the call completes. It
            // rethrows the client's exception directly rather than wrapping it in an
            // AggregateException.
            ExternalDataAccessUserInfo result = Instance.ApiClient.EnableDataAccessForCompanyWithOptionsAsync(companyLicenseGuid, requestOptions).ConfigureAwait(false).GetAwaiter().GetResult();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(EnableDataAccessForCompanyAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// Returns null without logging or calling the server when externalDataAccessUserInfo is
        /// null. Otherwise it mutates that object before sending it.
        /// </summary>
        public ExternalDataAccessUserInfo ResetDataAccessPasswordForCompanyAsync(string userName, ExternalDataAccessUserInfo externalDataAccessUserInfo)
        {
            var companyLicenseGuid = CompanyId;

            if (externalDataAccessUserInfo != null)
            {
                // Stamps the helper's resetDataAccessPasswordToken onto the caller's object. The
                // change stays on the object after this method returns.
                externalDataAccessUserInfo.ResetDataAccessPasswordToken = resetDataAccessPasswordToken;

                var ot = OperationTracker.NewEntry();

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(ResetDataAccessPasswordForCompanyAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

                // Blocks until the reset completes and returns the server's updated user info, not
                // the object that was passed in.
                ExternalDataAccessUserInfo result = Instance.ApiClient.ResetDataAccessPasswordForCompanyAsync(companyLicenseGuid, userName, externalDataAccessUserInfo).ConfigureAwait(false).GetAwaiter().GetResult();

                DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(ResetDataAccessPasswordForCompanyAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

                return result;
            }

            return null;
        }

        /// <summary>
        /// Blocks on the client call and returns its nullable flag as received, so null is passed
        /// through rather than turned into false.
        /// </summary>
        public bool? GetIsDataAvailableFlagValueAsync()
        {
            var companyLicenseGuid = CompanyId;

            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(GetIsDataAvailableFlagValueAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            bool? result = Instance.ApiClient.GetIsDataAvailableFlagValueAsync(companyLicenseGuid).ConfigureAwait(false).GetAwaiter().GetResult();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(GetIsDataAvailableFlagValueAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// A null or empty list returns -1 with no request and no log. Otherwise the server's
        /// nullable result is returned.
        /// </summary>
        public async Task<int?> SendEmailsAddOrRemovalOfBackendlessAdmins(List<AdminEmailInfo> adminEmailInfoList)
        {
            if (adminEmailInfoList == null || !adminEmailInfoList.Any())
            {
                return -1;
            }

            // Attaches the helper's messagingToken to the request alongside the admin email list.
            var requestOptions = new RequestOptionsEmailToAdmins()
            {
                AdminEmails = adminEmailInfoList,

                MessagingToken = messagingToken
            };

            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(SendEmailsAddOrRemovalOfBackendlessAdmins)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            var result = await Instance.ApiClient.SendEmailsAddOrRemovalOfBackendlessAdminsAsync(CompanyId, requestOptions).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(SendEmailsAddOrRemovalOfBackendlessAdmins)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// Same guard and request shape as the backendless admin variant, but it calls the project
        /// admin endpoint.
        /// </summary>
        public async Task<int?> SendEmailsAddOrRemovalOfProjectAdmins(List<AdminEmailInfo> adminEmailInfoList)
        {
            // -1 distinguishes "nothing to send" from any value the server returns.
            if (adminEmailInfoList == null || !adminEmailInfoList.Any())
            {
                return -1;
            }

            var requestOptions = new RequestOptionsEmailToAdmins()
            {
                AdminEmails = adminEmailInfoList,

                MessagingToken = messagingToken
            };

            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(SendEmailsAddOrRemovalOfProjectAdmins)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            var result = await Instance.ApiClient.SendEmailsAddOrRemovalOfProjectAdminsAsync(CompanyId, requestOptions).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(SendEmailsAddOrRemovalOfProjectAdmins)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// Unlike most methods here, it makes no tracker entry and writes no diagnostic log.
        /// CompanyId is sent both as the route scope and inside the options, and projectGuid
        /// defaults to an empty string.
        /// </summary>
        public async Task<int?> SendEmailForRTFReferenceAndMessageRTFNullAsync(string data, string projectGuid = "")
        {
            var requestOptions = new RequestOptionsRTFReferenceAndMessageRTFNull()
            {
                CompanyLicenseGuid = CompanyId,
                ProjectGuid = projectGuid,

                Data = data,
            };

            return await Instance.ApiClient.SendEmailForRTFReferenceAndMessageRTFNullAsync(CompanyId, requestOptions).ConfigureAwait(false);
        }

        /// <summary>
        /// A synchronous call scoped by MICIdToken rather than CompanyId.
        /// </summary>
        public IList<MICSavedTypeInfo> GetAllMICSavedTypes()
        {
            return Instance.ApiClient.GetAllMICSavedTypes(MICIdToken);
        }

        public void SaveMICSavedTypes(IList<MICSavedTypeInfo> typeInfos)
        {
            // Wraps the supplied list and MICIdToken into one collection, which the client adds or
            // updates in a single call.
            MICSavedTypeCollection micSavedTypeCollection = new MICSavedTypeCollection(typeInfos, MICIdToken);
            Instance.ApiClient.AddUpdateMICSavedTypes(micSavedTypeCollection);
        }

        /// <summary>
        /// Requests a one-time password for the current Username, with the workspace fixed to "-",
        /// and returns the server's string.
        /// </summary>
        public async Task<string> CreateOTPAsync()
        {
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(CreateOTPAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            string result = await Instance.ApiClient.CreateOTPAsync(CompanyId, new RequestOptionsCreateOTP { OperationToken = "<CREATE_OTP_OPERATION_TOKEN>", Username = Username, WorkspaceGuid = "-" }).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(CreateOTPAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// Checks the given password against the current Username's one-time password.
        /// </summary>
        public async Task<bool> UseOTPAsync(string password)
        {
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(UseOTPAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            // The await binds before ??, so a null answer from the server becomes false. For
            // example, a server result of null gives false, and true stays true.
            bool result = await Instance.ApiClient.UseOTPIfValidAsync(CompanyId, new RequestOptionsUseOTP { OperationToken = "<USE_OTP_OPERATION_TOKEN>", Username = Username, WorkspaceGuid = "-", Password = password }).ConfigureAwait(false) ?? false;

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(UseOTPAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }

        /// <summary>
        /// Wraps the session in RequestOptionsLogRevitSession and returns the string the server
        /// sends back.
        /// </summary>
        public async Task<string> LogNewRevitSessionAsync(RevitSession revitSession)
        {
            var ot = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - {nameof(LogNewRevitSessionAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            string result = await Instance.ApiClient.LogNewRevitSessionAsync(CompanyId, new RequestOptionsLogRevitSession(revitSession)).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - {nameof(LogNewRevitSessionAsync)} {System.Threading.Thread.CurrentThread.ManagedThreadId}", () => ot);

            return result;
        }
    }
}
