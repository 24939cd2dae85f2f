using System;
using Microsoft.Rest;
using Soap.Models;
using System.Threading;
using System.Threading.Tasks;

namespace Soap
{
    public static  partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// Endpoint used to get a page of activity feed search model.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptionsGetActivityFeed'>
            /// Request options for GetActivityFeed
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.PagedSearchResultActivityFeedSearchModel> GetActivityFeedPaged3Async(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsGetActivityFeed requestOptionsGetActivityFeed, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Disposing the response also disposes the HTTP request and response messages.
                // Body is already deserialized when the await returns, so it stays usable after
                // the using block ends. The null argument sends no custom headers.
                // ConfigureAwait(false) lets the continuation run on any thread, which the
                // blocking wrappers rely on to avoid deadlocks.
                using (var _result = await operations.GetActivityFeedPaged3WithHttpMessagesAsync(licenseGuid, requestOptionsGetActivityFeed, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is read inside the using block and returned as is, with no check, so
                    // callers get whatever was deserialized, including null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint being used to mark the error status for an imports warning.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptions'>
            /// The only parameter needed is the list of guids for the warnings that need to be marked as 'Error'.
            /// </param>
            public static int? UpdateProjectWarnings(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsUpdateProjectWarnings requestOptions)
            {
                // The work runs on the thread pool through TaskScheduler.Default, so the awaits
                // inside the async form never try to resume on the caller's synchronization
                // context, such as a UI thread. Blocking that same thread with GetResult while a
                // continuation waits for it would deadlock. StartNew returns a task that wraps the
                // inner task, and Unwrap yields one task that ends only when the HTTP call ends.
                // GetAwaiter().GetResult() rethrows the original exception rather than an
                // AggregateException. CancellationToken.None means this blocking form cannot be
                // cancelled and waits until the request finishes or fails.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateProjectWarningsAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint being used to mark the error status for an imports warning.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptions'>
            /// The only parameter needed is the list of guids for the warnings that need to be marked as 'Error'.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> UpdateProjectWarningsAsync(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsUpdateProjectWarnings requestOptions, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Same pattern as the other async forms: no custom headers, and the response is
                // disposed once Body is taken.
                using (var _result = await operations.UpdateProjectWarningsWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The result type is int?, so an empty body reaches the caller as null rather
                    // than zero. Callers should test HasValue before using it as a count.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to get activity feed details.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptionsActivityFeed'>
            /// Request options for GetActivityFeed 
            /// </param>
            public static Soap.Models.ActivityFeedDetails GetActivityFeedDetails(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsActivityFeed requestOptionsActivityFeed)
            {
                // Blocking form. The operations object is passed as task state and cast back
                // inside, so the delegate does not close over it. The other arguments are still
                // captured by the lambda. This call blocks the calling thread until the HTTP call
                // ends.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetActivityFeedDetailsAsync(licenseGuid, requestOptionsActivityFeed), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to get activity feed details.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptionsActivityFeed'>
            /// Request options for GetActivityFeed 
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ActivityFeedDetails> GetActivityFeedDetailsAsync(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsActivityFeed requestOptionsActivityFeed, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The null argument means no extra request headers. Cancelling the token ends the
                // await with an OperationCanceledException rather than a null result.
                using (var _result = await operations.GetActivityFeedDetailsWithHttpMessagesAsync(licenseGuid, requestOptionsActivityFeed, null, cancellationToken).ConfigureAwait(false))
                {
                    // The returned details object comes from the deserialized body and may be
                    // null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint being used to record a heartbeat for a user on a project
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptions'>
            /// Request options for RecordHeartbeat 
            /// </param>
            public static string RecordHeartbeat(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsRecordHeartbeat requestOptions)
            {
                // Blocking wrapper over RecordHeartbeatAsync. The calling thread is held for the
                // whole round trip, so calling it on a thread that must stay responsive stalls
                // that thread until the server answers.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RecordHeartbeatAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint being used to record a heartbeat for a user on a project
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptions'>
            /// Request options for RecordHeartbeat 
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<string> RecordHeartbeatAsync(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsRecordHeartbeat requestOptions, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The response is disposed once its body string has been read, so the caller keeps
                // only the string.
                using (var _result = await operations.RecordHeartbeatWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The heartbeat result is returned as a raw string, which may be null or
                    // empty. Nothing here parses or checks it.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to get users' sync average time.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptions'>
            /// Request options for GetUsersSyncAverageTime 
            /// </param>
            public static Soap.Models.ProjectUsersAverageSyncInfo GetUsersSyncAverageTime(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionProjectUsersAverageSyncTimeInfo requestOptions)
            {
                // Blocking wrapper. Any exception from the async form, including HTTP or
                // deserialization failures, reaches the caller unwrapped through GetResult.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetUsersSyncAverageTimeAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to get users' sync average time.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptions'>
            /// Request options for GetUsersSyncAverageTime 
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ProjectUsersAverageSyncInfo> GetUsersSyncAverageTimeAsync(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionProjectUsersAverageSyncTimeInfo requestOptions, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Headers are null and the caller's token is forwarded. Nothing else is done to
                // the request here.
                using (var _result = await operations.GetUsersSyncAverageTimeWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // The average-time object is returned exactly as deserialized, with no
                    // defaulting when it is null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to get ErrorType details.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptionsLogUserErrorInfo'>
            /// Request options for GetUserErrorTypeDetail 
            /// </param>
            public static Soap.Models.UserErrorTypeDetail GetUserErrorTypeDetail(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsLogUserErrorInfo requestOptionsLogUserErrorInfo)
            {
                // Blocking wrapper. It runs on the thread pool so the async call cannot deadlock
                // against a single-threaded caller context.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetUserErrorTypeDetailAsync(licenseGuid, requestOptionsLogUserErrorInfo), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to get ErrorType details.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptionsLogUserErrorInfo'>
            /// Request options for GetUserErrorTypeDetail 
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.UserErrorTypeDetail> GetUserErrorTypeDetailAsync(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsLogUserErrorInfo requestOptionsLogUserErrorInfo, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The request options object is forwarded untouched. Any validation of it happens
                // in the called method, not here.
                using (var _result = await operations.GetUserErrorTypeDetailWithHttpMessagesAsync(licenseGuid, requestOptionsLogUserErrorInfo, null, cancellationToken).ConfigureAwait(false))
                {
                    // The body may be null, and it is returned without a check.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint being used to delete a company's logo.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='originalFile'>
            /// IsOriginalFile.
            /// </param>
            public static void RemoveCompanyLogo(this ISoapProdApiApp operations, string  licenseGuid, bool originalFile)
            {
                // Blocking form with no return value. The method returns only after the delete
                // request completes, and failures surface as exceptions.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RemoveCompanyLogoAsync(licenseGuid, originalFile), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint being used to delete a company's logo.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='originalFile'>
            /// IsOriginalFile.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task RemoveCompanyLogoAsync(this ISoapProdApiApp operations, string  licenseGuid, bool originalFile, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The task is awaited only so that failures and cancellation propagate. No
                // response value is read or returned.
                await operations.RemoveCompanyLogoWithHttpMessagesAsync(licenseGuid, originalFile, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// Endpoint being used to upload company logo from client(as Byte Array).
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='originalFile'>
            /// Is original file (150x150).
            /// </param>
            /// <param name='fileContent'>
            /// The file content (converted to byte array).
            /// </param>
            public static void UploadCompanyLogoFromByteArray(this ISoapProdApiApp operations, string  licenseGuid, bool originalFile, string  fileContent)
            {
                // Blocking wrapper. fileContent is passed as a string all the way through, so the
                // caller is responsible for encoding the bytes into that string.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UploadCompanyLogoFromByteArrayAsync(licenseGuid, originalFile, fileContent), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint being used to upload company logo from client(as Byte Array).
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='originalFile'>
            /// Is original file (150x150).
            /// </param>
            /// <param name='fileContent'>
            /// The file content (converted to byte array).
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task UploadCompanyLogoFromByteArrayAsync(this ISoapProdApiApp operations, string  licenseGuid, bool originalFile, string  fileContent, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // No result is returned. A completed await means only that no exception was
                // thrown. Errors surface as exceptions.
                await operations.UploadCompanyLogoFromByteArrayWithHttpMessagesAsync(licenseGuid, originalFile, fileContent, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// Endpoint being used to download company's logo
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            public static void DownloadCompanyLogo(this ISoapProdApiApp operations, string  licenseGuid)
            {
                // Blocking wrapper with a void result. It waits for the whole download request to
                // finish on the thread pool.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DownloadCompanyLogoAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint being used to download company's logo
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task DownloadCompanyLogoAsync(this ISoapProdApiApp operations, string  licenseGuid, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The call is awaited, but nothing from the response is handed back to the caller
                // of this method.
                await operations.DownloadCompanyLogoWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// Endpoint being used to download images from blob folder
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='blobName'>
            /// Blob name(with folders).
            /// </param>
            public static void DownloadImageFromBlob(this ISoapProdApiApp operations, string  licenseGuid, string  blobName)
            {
                // Blocking wrapper. blobName is forwarded as given, including any folder segments.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DownloadImageFromBlobAsync(licenseGuid, blobName), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint being used to download images from blob folder
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='blobName'>
            /// Blob name(with folders).
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task DownloadImageFromBlobAsync(this ISoapProdApiApp operations, string  licenseGuid, string  blobName, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The await completes once the request finishes. No value is returned to the
                // caller.
                await operations.DownloadImageFromBlobWithHttpMessagesAsync(licenseGuid, blobName, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// Endpoint being used to upload images at blob folder
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='blobName'>
            /// Blob name(with folders).
            /// </param>
            /// <param name='fileContent'>
            /// The file content (converted to byte array).
            /// </param>
            public static void UploadBlob(this ISoapProdApiApp operations, string  licenseGuid, string  blobName, string  fileContent)
            {
                // Blocking wrapper. It waits for the upload to complete, and any failure is
                // rethrown on the calling thread.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UploadBlobAsync(licenseGuid, blobName, fileContent), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint being used to upload images at blob folder
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='blobName'>
            /// Blob name(with folders).
            /// </param>
            /// <param name='fileContent'>
            /// The file content (converted to byte array).
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task UploadBlobAsync(this ISoapProdApiApp operations, string  licenseGuid, string  blobName, string  fileContent, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // blobName and fileContent are forwarded unchanged. Failures surface as
                // exceptions, and there is no status value.
                await operations.UploadBlobWithHttpMessagesAsync(licenseGuid, blobName, fileContent, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// Endpoint being used to delete images from blob folder
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='blobName'>
            /// Blob name(with folders).
            /// </param>
            public static void RemoveBlob(this ISoapProdApiApp operations, string  licenseGuid, string  blobName)
            {
                // Blocking wrapper. It returns only after the delete request has finished or
                // thrown.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RemoveBlobAsync(licenseGuid, blobName), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint being used to delete images from blob folder
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='blobName'>
            /// Blob name(with folders).
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task RemoveBlobAsync(this ISoapProdApiApp operations, string  licenseGuid, string  blobName, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Only completion and exceptions are observed. No status value is returned.
                await operations.RemoveBlobWithHttpMessagesAsync(licenseGuid, blobName, null, cancellationToken).ConfigureAwait(false);
            }


            /// <summary>
            /// Endpoint used to get all broadcast messages with pagination.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Request options for GetAllBroadcastMessagesPaged
            /// </param>
            public static Soap.Models.PagedSearchResultBroadcastMessageWithContent GetAllBroadcastMessagesPaged(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionPagedAllBroadcastMessage requestOption)
            {
                // Blocking wrapper. The broadcast-message page is fetched on the thread pool and
                // waited on here.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllBroadcastMessagesPagedAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to get all broadcast messages with pagination.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Request options for GetAllBroadcastMessagesPaged
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.PagedSearchResultBroadcastMessageWithContent> GetAllBroadcastMessagesPagedAsync(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionPagedAllBroadcastMessage requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // companyLicenseGuid goes in the position that the other calls fill with
                // licenseGuid.
                using (var _result = await operations.GetAllBroadcastMessagesPagedWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The paged result may be null. An empty page and a null page are different
                    // cases for callers.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to get all AuthoredMessages with pagination.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Request options for GetAuthoredMessagesPaged
            /// </param>
            public static Soap.Models.PagedSearchResultAuthoredMessage GetAuthoredMessagesPaged(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionPagedAuthoredMessage requestOption)
            {
                // Blocking wrapper. Exceptions rethrow unwrapped.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAuthoredMessagesPagedAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to get all AuthoredMessages with pagination.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Request options for GetAuthoredMessagesPaged
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.PagedSearchResultAuthoredMessage> GetAuthoredMessagesPagedAsync(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionPagedAuthoredMessage requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The response is disposed once the page object has been taken from its body.
                using (var _result = await operations.GetAuthoredMessagesPagedWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The returned page object may be null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to send a new broadcast message
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Broadcast message fields.
            /// </param>
            public static bool? SendBroadcastMessage(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionSendBroadcastMessage requestOption)
            {
                // Blocking wrapper. The result is a bool?, so a caller must treat null separately
                // from false.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SendBroadcastMessageAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to send a new broadcast message
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Broadcast message fields.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> SendBroadcastMessageAsync(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionSendBroadcastMessage requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The body is disposed with the response after the value is copied out. Being a
                // nullable bool, the value is unaffected by disposal.
                using (var _result = await operations.SendBroadcastMessageWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // A null result is possible when the body is empty, and it is returned as null
                    // rather than false.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to get a broadcast message after the user accesses it.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Company license guid.
            /// </param>
            /// <param name='requestOption'>
            /// Request options for MessageSeenByUser
            /// </param>
            public static Soap.Models.UserBroadcastMessageDetail MessageSeenByUser(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionSeenMessage requestOption)
            {
                // Blocking wrapper. It waits for the server to return the message detail.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).MessageSeenByUserAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to get a broadcast message after the user accesses it.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Company license guid.
            /// </param>
            /// <param name='requestOption'>
            /// Request options for MessageSeenByUser
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.UserBroadcastMessageDetail> MessageSeenByUserAsync(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionSeenMessage requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The company license guid and the options are forwarded unchanged, with no extra
                // headers.
                using (var _result = await operations.MessageSeenByUserWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The message detail comes from the deserialized body and may be null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to update a specific broadcast message
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Broadcast message's fields.
            /// </param>
            public static bool? UpdateMessage(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionUpdateMessage requestOption)
            {
                // Blocking wrapper. A bool? result allows three outcomes: true, false or null.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateMessageAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to update a specific broadcast message
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Broadcast message's fields.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> UpdateMessageAsync(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionUpdateMessage requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The caller's token is forwarded, so cancellation ends the await with an
                // exception rather than a false result.
                using (var _result = await operations.UpdateMessageWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Null and false are distinct results here and are not merged.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to delete a specific broadcast message
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Broadcast message's fields.
            /// </param>
            public static bool? DeleteMessage(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionDeleteMessage requestOption)
            {
                // Blocking wrapper. It cannot be cancelled, because CancellationToken.None is used
                // for the pool task and no token is passed into the async form.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteMessageAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to delete a specific broadcast message
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Broadcast message's fields.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> DeleteMessageAsync(this ISoapProdApiApp operations, string  companyLicenseGuid, Soap.Models.RequestOptionDeleteMessage requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The response is disposed once the bool? body has been read.
                using (var _result = await operations.DeleteMessageWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The result may be null as well as true or false.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to get count of unread broadcast messages
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Broadcast message's fields.
            /// </param>
            public static int? GetUnreadBroadcastMessagesCount(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionGetUnreadMessageCount requestOption)
            {
                // Blocking wrapper. The count arrives as int?, and null is passed on rather than
                // turned into zero.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetUnreadBroadcastMessagesCountAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to get count of unread broadcast messages
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOption'>
            /// Broadcast message's fields.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> GetUnreadBroadcastMessagesCountAsync(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionGetUnreadMessageCount requestOption, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // No custom headers. The caller's token is forwarded to the HTTP call.
                using (var _result = await operations.GetUnreadBroadcastMessagesCountWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // A null count is possible and is returned without defaulting to zero.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint being used to get all authored messages.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid
            /// </param>
            /// <param name='requestOptionsGetAuthoredMessage'>
            /// Request options for GetAuthoredMessages
            /// </param>
            public static Soap.Models.AuthoredMessage GetAuthoredMessage(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsGetAuthoredMessage requestOptionsGetAuthoredMessage)
            {
                // Blocking wrapper. It returns a single AuthoredMessage, even though the
                // documentation above speaks of all authored messages.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAuthoredMessageAsync(licenseGuid, requestOptionsGetAuthoredMessage), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint being used to get all authored messages.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid
            /// </param>
            /// <param name='requestOptionsGetAuthoredMessage'>
            /// Request options for GetAuthoredMessages
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.AuthoredMessage> GetAuthoredMessageAsync(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsGetAuthoredMessage requestOptionsGetAuthoredMessage, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The options object is forwarded as is. The response is disposed after Body is
                // read.
                using (var _result = await operations.GetAuthoredMessageWithHttpMessagesAsync(licenseGuid, requestOptionsGetAuthoredMessage, null, cancellationToken).ConfigureAwait(false))
                {
                    // The authored message may be null when the body is empty.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to get all broadcast messages
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptionsGetMessages'>
            /// Request options for GetBroadcastMessagesByAuthoredMessageGuid
            /// </param>
            public static System.Collections.Generic.IList<Soap.Models.BroadcastMessage> GetBroadcastMessagesByAuthoredMessageGuid(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsGetMessages requestOptionsGetMessages)
            {
                // Blocking wrapper. It returns the list produced by the async form.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetBroadcastMessagesByAuthoredMessageGuidAsync(licenseGuid, requestOptionsGetMessages), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Endpoint used to get all broadcast messages
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid.
            /// </param>
            /// <param name='requestOptionsGetMessages'>
            /// Request options for GetBroadcastMessagesByAuthoredMessageGuid
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<System.Collections.Generic.IList<Soap.Models.BroadcastMessage>> GetBroadcastMessagesByAuthoredMessageGuidAsync(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsGetMessages requestOptionsGetMessages, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Disposal releases the HTTP messages only. The deserialized list stays valid
                // after the using block.
                using (var _result = await operations.GetBroadcastMessagesByAuthoredMessageGuidWithHttpMessagesAsync(licenseGuid, requestOptionsGetMessages, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list may be null, which is not the same as an empty list, so callers
                    // should handle both.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Endpoint used to get company or project messages
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// License guid
            /// </param>
            /// <param name='requestOptionsGetMessages'>
            /// Request options for GetCompanyOrProjectMessages API
            /// </param>
            public static System.Collections.Generic.IList<Soap.Models.BroadcastMessage> GetCompanyOrProjectMessages(this ISoapProdApiApp operations, string  licenseGuid, Soap.Models.RequestOptionsGetMessages requestOptionsGetMessages)
            {
                // Blocking wrapper over GetCompanyOrProjectMessagesAsync. Like the others, it runs
                // the call on the thread pool and waits with GetResult, so exceptions arrive
                // unwrapped and the call cannot be cancelled.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCompanyOrProjectMessagesAsync(licenseGuid, requestOptionsGetMessages), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    }
}
