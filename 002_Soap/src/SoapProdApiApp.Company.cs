/*
 * Calls the Company endpoints of the REST service over HTTP POST. Each public method rejects null
 * required arguments with a ValidationException, puts its arguments into a fresh trace dictionary
 * and hands everything to PostCompanyAsync. PostCompanyAsync builds the URL from BaseUri,
 * serializes the body as JSON, applies Credentials, sends through HttpClient and checks the status
 * code. On success it returns the undisposed request and response together with the deserialized
 * body. It relies on state from the ServiceClient side of the partial class: BaseUri, HttpClient,
 * Credentials and the two serializer settings.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Microsoft.Rest.Serialization;
using Soap.Models;

namespace Soap
{
    public partial class SoapProdApiApp : ServiceClient<SoapProdApiApp>, ISoapProdApiApp, IDisposable
    {
        /// <summary>
        /// Relative route that is resolved against BaseUri, so it must not start with a slash or it
        /// would replace the base path.
        /// </summary>
        private const string CompanyRoute = "api/Company/";

        /// <summary>
        /// Passes no licenseGuid, so the URL ends at the operation name. It also accepts 201
        /// Created, but in that case Body stays null because only a 200 response is deserialized.
        /// </summary>
        public async Task<HttpOperationResponse<BasicCacheData>> GetBasicCacheData2WithHttpMessagesAsync(RequestOptionBasicCacheData requestOptionBasicCacheData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (requestOptionBasicCacheData == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "requestOptionBasicCacheData");
            }
            var traceParameters = new Dictionary<string, object>
            {
                { "requestOptionBasicCacheData", requestOptionBasicCacheData }
            };
            return await PostCompanyAsync<BasicCacheData>("GetBasicCacheData2", null, requestOptionBasicCacheData, traceParameters, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Identical in flow to GetBasicCacheData2 except for the operation segment of the URL.
        /// </summary>
        public async Task<HttpOperationResponse<BasicCacheData>> GetBasicCacheData3WithHttpMessagesAsync(RequestOptionBasicCacheData requestOptionBasicCacheData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (requestOptionBasicCacheData == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "requestOptionBasicCacheData");
            }
            var traceParameters = new Dictionary<string, object>
            {
                { "requestOptionBasicCacheData", requestOptionBasicCacheData }
            };
            return await PostCompanyAsync<BasicCacheData>("GetBasicCacheData3", null, requestOptionBasicCacheData, traceParameters, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same success rules as the cache-data calls: 200 or 201 is accepted, and only a 200
        /// response fills Body.
        /// </summary>
        public async Task<HttpOperationResponse<BasicCacheData>> RefreshBasicCacheDataWithHttpMessagesAsync(RequestOptionsRefreshBasicCacheData requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (requestOptions == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "requestOptions");
            }
            var traceParameters = new Dictionary<string, object>
            {
                { "requestOptions", requestOptions }
            };
            return await PostCompanyAsync<BasicCacheData>("RefreshBasicCacheData", null, requestOptions, traceParameters, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// licenseGuid goes into the URL path and requestOptions into the JSON body. Only 200
        /// counts as success, so a 201 throws here.
        /// </summary>
        public async Task<HttpOperationResponse<int?>> HandleAdminChangesWithHttpMessagesAsync(string licenseGuid, RequestOptionsAdminChanges requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (licenseGuid == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "licenseGuid");
            }
            if (requestOptions == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "requestOptions");
            }
            var traceParameters = new Dictionary<string, object>
            {
                { "licenseGuid", licenseGuid },
                { "requestOptions", requestOptions }
            };
            return await PostCompanyAsync<int?>("HandleAdminChanges", licenseGuid, requestOptions, traceParameters, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// guid is the request body, so it is sent JSON-serialized, as a quoted JSON string rather
        /// than raw text. The reply is likewise parsed as a JSON string.
        /// </summary>
        public async Task<HttpOperationResponse<string>> GetRTFMessageFromGUIDWithHttpMessagesAsync(string licenseGuid, string guid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (licenseGuid == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "licenseGuid");
            }
            if (guid == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, "guid");
            }
            var traceParameters = new Dictionary<string, object>
            {
                { "licenseGuid", licenseGuid },
                { "guid", guid }
            };
            return await PostCompanyAsync<string>("GetRTFMessageFromGUID", licenseGuid, guid, traceParameters, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Shared send path. acceptCreated decides whether 201 is success, and licenseGuid, when
        /// not null, adds one escaped path segment. Tracing, when enabled, brackets the call with
        /// Enter, SendRequest, ReceiveResponse and then Exit or Error.
        /// </summary>
        private async Task<HttpOperationResponse<T>> PostCompanyAsync<T>(string operationName, string licenseGuid, object body, Dictionary<string, object> traceParameters, bool acceptCreated, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            // Read once so that every trace call of this invocation agrees, even if tracing is
            // switched on or off mid-call.
            bool shouldTrace = ServiceClientTracing.IsEnabled;
            string invocationId = null;
            if (shouldTrace)
            {
                invocationId = ServiceClientTracing.NextInvocationId.ToString();
                // Adds to the caller's dictionary. Each public method builds a new one, so the key
                // is never already present, which Add would otherwise reject.
                traceParameters.Add("cancellationToken", cancellationToken);
                ServiceClientTracing.Enter(invocationId, this, operationName, traceParameters);
            }

            string baseUrl = BaseUri.AbsoluteUri;
            string route = CompanyRoute + operationName + (licenseGuid != null ? "/{licenseGuid}" : string.Empty);
            // A slash is appended to the base first because relative resolution replaces the last
            // path segment. For a base path ending in segment v1, omitting it would drop v1 and
            // put api in its place.
            string url = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/") ? "" : "/")), route).ToString();
            if (licenseGuid != null)
            {
                // EscapeDataString turns reserved characters such as "/" into "%2F", so a
                // licenseGuid of "a/b" stays one segment instead of adding a path level.
                url = url.Replace("{licenseGuid}", Uri.EscapeDataString(licenseGuid));
            }

            var httpRequest = new HttpRequestMessage
            {
                Method = new HttpMethod("POST"),
                RequestUri = new Uri(url)
            };

            if (customHeaders != null)
            {
                foreach (KeyValuePair<string, List<string>> header in customHeaders)
                {
                    // A custom header replaces any existing header of the same name rather than
                    // adding a second value.
                    if (httpRequest.Headers.Contains(header.Key))
                    {
                        httpRequest.Headers.Remove(header.Key);
                    }
                    httpRequest.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            string requestContent = null;
            if (body != null)
            {
                // The serialized text is kept in requestContent so that an error can report
                // exactly what was sent.
                requestContent = SafeJsonConvert.SerializeObject(body, SerializationSettings);
                httpRequest.Content = new StringContent(requestContent, Encoding.UTF8);
                httpRequest.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
            }

            if (Credentials != null)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Runs after headers and body are final, so a credential handler that inspects or
                // signs the request sees its complete form.
                await Credentials.ProcessHttpRequestAsync(httpRequest, cancellationToken).ConfigureAwait(false);
            }

            if (shouldTrace)
            {
                ServiceClientTracing.SendRequest(invocationId, httpRequest);
            }
            cancellationToken.ThrowIfCancellationRequested();
            HttpResponseMessage httpResponse = await HttpClient.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);
            if (shouldTrace)
            {
                ServiceClientTracing.ReceiveResponse(invocationId, httpResponse);
            }

            HttpStatusCode statusCode = httpResponse.StatusCode;
            cancellationToken.ThrowIfCancellationRequested();
            string responseContent;

            // For example, a 201 on HandleAdminChanges fails here, while on GetBasicCacheData2 it
            // succeeds with a null Body.
            bool accepted = statusCode == HttpStatusCode.OK || (acceptCreated && statusCode == HttpStatusCode.Created);
            if (!accepted)
            {
                var error = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'", statusCode));
                // The response text is read before disposal so that the exception still carries it
                // after both messages are disposed.
                responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                error.Request = new HttpRequestMessageWrapper(httpRequest, requestContent);
                error.Response = new HttpResponseMessageWrapper(httpResponse, responseContent);
                if (shouldTrace)
                {
                    ServiceClientTracing.Error(invocationId, error);
                }
                // Both messages are disposed because the caller never receives them once the
                // exception is thrown.
                httpRequest.Dispose();
                httpResponse.Dispose();
                throw error;
            }

            // The request and response are handed over undisposed; the returned
            // HttpOperationResponse now holds them for the caller.
            var result = new HttpOperationResponse<T>
            {
                Request = httpRequest,
                Response = httpResponse
            };

            if (statusCode == HttpStatusCode.OK)
            {
                responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                try
                {
                    result.Body = SafeJsonConvert.DeserializeObject<T>(responseContent, DeserializationSettings);
                }
                catch (Newtonsoft.Json.JsonException jsonError)
                {
                    httpRequest.Dispose();
                    httpResponse.Dispose();
                    // The raw response text travels with the exception, and both messages are
                    // disposed first, as on the status-code error path.
                    throw new SerializationException("Unable to deserialize the response.", responseContent, jsonError);
                }
            }

            if (shouldTrace)
            {
                ServiceClientTracing.Exit(invocationId, result);
            }
            return result;
        }
    }
}
