using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Microsoft.Rest.Serialization;
using Newtonsoft.Json;

namespace Soap
{
    public partial class SoapProdApiApp
    {
        private const string ApiRoute = "api/";

        public Uri BaseUri { get; set; }

        public JsonSerializerSettings SerializationSettings { get; private set; }

        public JsonSerializerSettings DeserializationSettings { get; private set; }

        public ServiceClientCredentials Credentials { get; private set; }

        public SoapProdApiApp(Uri baseUri, ServiceClientCredentials credentials, params DelegatingHandler[] handlers)
            : base(handlers)
        {
            BaseUri = baseUri ?? throw new ArgumentNullException(nameof(baseUri));
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            SerializationSettings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                ContractResolver = new ReadOnlyJsonContractResolver(),
                Converters = new List<JsonConverter> { new Iso8601TimeSpanConverter() }
            };
            DeserializationSettings = new JsonSerializerSettings
            {
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                ContractResolver = new ReadOnlyJsonContractResolver(),
                Converters = new List<JsonConverter> { new Iso8601TimeSpanConverter() }
            };
            Credentials.InitializeServiceClient(this);
        }

        private static string ControllerOf(string operationName) =>
            Regex.IsMatch(operationName, "By(Project)?Cookies?(V[0-9]+)?$") ? "ProjectLookup/"
            : operationName.Contains("Compan") || operationName == "GetBasicCacheData" ? "Company/" : string.Empty;

        /// <summary>
        /// Shared pipeline of the operations in SoapProdApiApp.Operations.cs: the route names the
        /// controller of the operation's first-commit siblings (ControllerOf), the licence GUID is
        /// the path segment after the operation name, the other plain values go in the query
        /// (nulls left out), the model parameter is the JSON body. Only a 200 is accepted; with
        /// readBody its body is deserialized, else the response content is left to the caller.
        /// </summary>
        private async Task<HttpOperationResponse<T>> SendOperationAsync<T>(string method, string operationName, string licenseGuidName, string licenseGuid, IDictionary<string, object> query, object body, bool readBody, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            if (licenseGuidName != null && licenseGuid == null)
            {
                throw new ValidationException(ValidationRules.CannotBeNull, licenseGuidName);
            }
            bool shouldTrace = ServiceClientTracing.IsEnabled;
            string invocationId = null;
            if (shouldTrace)
            {
                invocationId = ServiceClientTracing.NextInvocationId.ToString();
                var traceParameters = new Dictionary<string, object>(query ?? new Dictionary<string, object>());
                if (licenseGuidName != null)
                {
                    traceParameters.Add(licenseGuidName, licenseGuid);
                }
                traceParameters.Add("body", body);
                traceParameters.Add("cancellationToken", cancellationToken);
                ServiceClientTracing.Enter(invocationId, this, operationName, traceParameters);
            }

            string baseUrl = BaseUri.AbsoluteUri;
            string route = ApiRoute + ControllerOf(operationName) + operationName + (licenseGuid != null ? "/" + Uri.EscapeDataString(licenseGuid) : string.Empty);
            string url = new Uri(new Uri(baseUrl + (baseUrl.EndsWith("/") ? "" : "/")), route).ToString();
            if (query != null)
            {
                var queryParameters = query.Where(q => q.Value != null)
                    .Select(q => q.Key + "=" + Uri.EscapeDataString(q.Value as string ?? SafeJsonConvert.SerializeObject(q.Value, SerializationSettings).Trim('"')))
                    .ToList();
                if (queryParameters.Count > 0)
                {
                    url += "?" + string.Join("&", queryParameters);
                }
            }

            var httpRequest = new HttpRequestMessage
            {
                Method = new HttpMethod(method),
                RequestUri = new Uri(url)
            };
            if (customHeaders != null)
            {
                foreach (KeyValuePair<string, List<string>> header in customHeaders)
                {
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
                requestContent = SafeJsonConvert.SerializeObject(body, SerializationSettings);
                httpRequest.Content = new StringContent(requestContent, Encoding.UTF8);
                httpRequest.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
            }

            if (Credentials != null)
            {
                cancellationToken.ThrowIfCancellationRequested();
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

            cancellationToken.ThrowIfCancellationRequested();
            string responseContent;
            if (httpResponse.StatusCode != HttpStatusCode.OK)
            {
                var error = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'", httpResponse.StatusCode));
                responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                error.Request = new HttpRequestMessageWrapper(httpRequest, requestContent);
                error.Response = new HttpResponseMessageWrapper(httpResponse, responseContent);
                if (shouldTrace)
                {
                    ServiceClientTracing.Error(invocationId, error);
                }
                httpRequest.Dispose();
                httpResponse.Dispose();
                throw error;
            }

            var result = new HttpOperationResponse<T>
            {
                Request = httpRequest,
                Response = httpResponse
            };
            if (readBody)
            {
                responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                try
                {
                    result.Body = SafeJsonConvert.DeserializeObject<T>(responseContent, DeserializationSettings);
                }
                catch (JsonException jsonError)
                {
                    httpRequest.Dispose();
                    httpResponse.Dispose();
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
