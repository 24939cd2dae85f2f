/*
 * Partial class that sends project-lookup calls to a REST service as HTTP PATCH requests and turns
 * the replies into typed results. All five methods follow the same order. They check required
 * arguments, open a trace entry if tracing is on, and build the URL from the instance's BaseUri.
 * They then attach the caller's headers and a JSON body, let Credentials process the request, send
 * it through HttpClient, and accept only a 200 reply. That reply body is deserialized with
 * DeserializationSettings into an int? or a list of ProjectInfo. Any other status, or an
 * unreadable body, disposes the request and response and throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Rest;
using Microsoft.Rest.Serialization;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


namespace Soap
{
  public partial class SoapProdApiApp : ServiceClient<SoapProdApiApp>, ISoapProdApiApp, IDisposable
  {
    /// <summary>Update Project Settings by project cookie.</summary>
    /// <param name="licenseGuid">The license GUID.</param>
    /// <param name="projectInfoList">A list of Project Infomation.</param>
    /// <param name="customHeaders">
    /// Headers that will be added to request.
    /// </param>
    /// <param name="cancellationToken">
    /// The cancellation token.
    /// </param>
    /// <exception cref="Microsoft.Rest.HttpOperationException">
    /// Thrown when the operation returned an invalid status code
    /// </exception>
    /// <exception cref="Microsoft.Rest.SerializationException">
    /// Thrown when unable to deserialize the response
    /// </exception>
    /// <return>
    /// A response object containing the response body and response headers.
    /// </return>
    public async Task<HttpOperationResponse<int?>> UpdateProjectSettingsByProjectCookiesWithHttpMessagesAsync(
      string licenseGuid,
      IList<ProjectInfo> projectInfoList,
      Dictionary<string, List<string>> customHeaders = null,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      // Set only on the success path at the end of the else branch; every other path leaves the
      // method by throwing.
      HttpOperationResponse<int?> httpOperationResponse;
      // Both arguments are checked before any tracing, URL building or network work, so a null
      // here costs no request. A ValidationException names the offending parameter.
      if (licenseGuid == null)
      {
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (licenseGuid));
        throw validationException;
      }
      else if (projectInfoList == null)
      {
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (projectInfoList));
        throw validationException;
      }
      else
      {
        // Read once so that Enter, SendRequest, ReceiveResponse, Error and Exit are either all
        // called or all skipped for this call, even if tracing is switched on or off mid-call.
        bool shouldTrace = ServiceClientTracing.IsEnabled;
        string invocationId = null;
        if (shouldTrace)
        {
          // The invocation id ties together every trace event of this one call, so events from
          // concurrent calls can be told apart.
          invocationId = ServiceClientTracing.NextInvocationId.ToString();
          Dictionary<string, object> tracingParameters = new Dictionary<string, object>();
          tracingParameters.Add(nameof (licenseGuid), licenseGuid);
          tracingParameters.Add(nameof (projectInfoList), projectInfoList);
          tracingParameters.Add("cancellationToken", cancellationToken);
          ServiceClientTracing.Enter(invocationId, this, "UpdateProjectSettingsByProjectCookies", tracingParameters);
        }
        // AbsoluteUri gives the base address as a string so a trailing slash can be tested and
        // appended.
        string str = this.BaseUri.AbsoluteUri;
        // The slash is forced because relative-URI resolution replaces the last path segment of a
        // base that lacks one. With a base path of /app, the result is /api/ProjectLookup/... and
        // the app segment is lost. With /app/, the result is /app/api/ProjectLookup/....
        string absoluteUri = new Uri(new Uri(str + (!str.EndsWith("/") ? "/" : "")), "api/ProjectLookup/UpdateProjectSettingsByProjectCookies/{licenseGuid}").ToString();
        // The placeholder is filled after resolution, and the value is percent-escaped so it stays
        // one path segment. For example, a value containing a slash, such as a/b, becomes a%2Fb
        // and cannot add a path level.
        absoluteUri = absoluteUri.Replace("{licenseGuid}", Uri.EscapeDataString(licenseGuid));
        HttpRequestMessage httpRequest = new HttpRequestMessage();
        // PATCH is built from its method name string.
        httpRequest.Method = new HttpMethod("PATCH");
        httpRequest.RequestUri = new Uri(absoluteUri);
        // Caller headers are applied before the credentials step, so anything Credentials sets
        // later is added on top of them.
        if (customHeaders != null)
        {
          foreach (KeyValuePair<string, List<string>> customHeader in customHeaders)
          {
            // Removing first makes the caller's values replace rather than append to an existing
            // header. Header names compare case-insensitively, so dictionary keys that differ only
            // in case overwrite each other, and the last one enumerated wins.
            if (httpRequest.Headers.Contains(customHeader.Key))
              httpRequest.Headers.Remove(customHeader.Key);
            // TryAddWithoutValidation skips format checks, so a malformed value is passed through
            // as given rather than throwing. A name that belongs on content headers is not added
            // and is silently skipped, since the return value is ignored.
            httpRequest.Headers.TryAddWithoutValidation(customHeader.Key, customHeader.Value);
          }
        }
        string content = null;
        // projectInfoList was checked for null above, so this branch always runs and the request
        // always carries a JSON array body. An empty list is sent as [].
        if (projectInfoList != null)
        {
          content = SafeJsonConvert.SerializeObject(projectInfoList, this.SerializationSettings);
          httpRequest.Content = new StringContent(content, Encoding.UTF8);
          httpRequest.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
        }
        // Credentials see the request only after the URL, headers and body are final, so anything
        // they compute from the request matches what is sent.
        if (this.Credentials != null)
        {
          cancellationToken.ThrowIfCancellationRequested();
          // Cancellation is checked first so no credential work starts for a call that is already
          // cancelled.
          await this.Credentials.ProcessHttpRequestAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        }
        // The request is traced after credentials ran, so the trace shows the request as it goes
        // out.
        if (shouldTrace)
          ServiceClientTracing.SendRequest(invocationId, httpRequest);
        // This is the last chance to stop before the network call. Cancellation after this point
        // is left to SendAsync.
        cancellationToken.ThrowIfCancellationRequested();
        HttpResponseMessage httpResponse = await this.HttpClient.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        if (shouldTrace)
          ServiceClientTracing.ReceiveResponse(invocationId, httpResponse);
        // The status is captured before the cancellation check, which can still abort a call that
        // completed on the wire, throwing OperationCanceledException before any body is read.
        System.Net.HttpStatusCode statusCode = httpResponse.StatusCode;
        cancellationToken.ThrowIfCancellationRequested();
        string responseContent = null;
        // Only 200 counts as success. A 201 or 204, for example, ends up in this branch and throws
        // HttpOperationException.
        if (statusCode != HttpStatusCode.OK)
        {
          HttpOperationException ex = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'", statusCode));
          // The body is read as text before disposal so the exception can still show it to the
          // caller after the response object is gone.
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          // The wrapper keeps the serialized JSON that was sent, so the exception carries both
          // sides of the exchange.
          ex.Request = new HttpRequestMessageWrapper(httpRequest, content);
          ex.Response = new HttpResponseMessageWrapper(httpResponse, responseContent);
          if (shouldTrace)
            ServiceClientTracing.Error(invocationId, ex);
          // On this failure path the method disposes the request and response itself, because the
          // caller never receives them.
          httpRequest.Dispose();
          if (httpResponse != null)
            httpResponse.Dispose();
          throw ex;
        }
        // On success the request and response are not disposed here. They stay referenced by the
        // returned result, which then owns them.
        HttpOperationResponse<int?> httpOperationResponse1 = new HttpOperationResponse<int?>();
        httpOperationResponse1.Request = httpRequest;
        httpOperationResponse1.Response = httpResponse;
        HttpOperationResponse<int?> result = httpOperationResponse1;
        if (statusCode == HttpStatusCode.OK)
        {
          // This branch is reached only with status 200, so the body is read exactly once per
          // call.
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          try
          {
            // The body is parsed as a nullable int. For example, a body of 3 gives Body = 3, and a
            // JSON null gives Body = null rather than 0.
            result.Body = SafeJsonConvert.DeserializeObject<int?>(responseContent, this.DeserializationSettings);
          }
          catch (JsonException ex)
          {
            httpRequest.Dispose();
            if (httpResponse != null)
              httpResponse.Dispose();
            throw new SerializationException("Unable to deserialize the response.", responseContent, ex);
          }
        }
        // Exit is traced only on success. Failures were already reported through Error or surfaced
        // as exceptions.
        if (shouldTrace)
          ServiceClientTracing.Exit(invocationId, result);
        httpOperationResponse = result;
      }
      return httpOperationResponse;
    }

    /// <summary>
    /// Unregister project(s) by project cookie(s) and user name
    /// </summary>
    /// <param name="licenseGuid">The license GUID.</param>
    /// <param name="userName">The user name.</param>
    /// <param name="projectCookieList">Project cookie list</param>
    /// <param name="customHeaders">
    /// Headers that will be added to request.
    /// </param>
    /// <param name="cancellationToken">
    /// The cancellation token.
    /// </param>
    /// <exception cref="Microsoft.Rest.HttpOperationException">
    /// Thrown when the operation returned an invalid status code
    /// </exception>
    /// <exception cref="Microsoft.Rest.SerializationException">
    /// Thrown when unable to deserialize the response
    /// </exception>
    /// <return>
    /// A response object containing the response body and response headers.
    /// </return>
    public async Task<HttpOperationResponse<IList<ProjectInfo>>> UnregisterProjectsByCookieWithHttpMessagesAsync(
      string licenseGuid,
      string userName,
      IList<string> projectCookieList,
      Dictionary<string, List<string>> customHeaders = null,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      HttpOperationResponse<IList<ProjectInfo>> httpOperationResponse1;
      // All three arguments are required. A null userName is rejected here because it is
      // substituted into the URL path.
      if (licenseGuid == null)
      {
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (licenseGuid));
        throw validationException;
      }
      else if (userName == null)
      {
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (userName));
        throw validationException;
      }
      else if (projectCookieList == null)
      {
        // A null list is rejected, while an empty list passes and is sent as the body [].
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (projectCookieList));
        throw validationException;
      }
      else
      {
        bool shouldTrace = ServiceClientTracing.IsEnabled;
        string invocationId = null;
        if (shouldTrace)
        {
          invocationId = ServiceClientTracing.NextInvocationId.ToString();
          Dictionary<string, object> tracingParameters = new Dictionary<string, object>();
          tracingParameters.Add(nameof (licenseGuid), licenseGuid);
          tracingParameters.Add(nameof (userName), userName);
          tracingParameters.Add(nameof (projectCookieList), projectCookieList);
          tracingParameters.Add("cancellationToken", cancellationToken);
          // The operation name passed to tracing matches the last path segment of the endpoint,
          // which makes trace output easy to match to server routes.
          ServiceClientTracing.Enter(invocationId, this, "UnregisterProjectsByCookie", tracingParameters);
        }
        string str = this.BaseUri.AbsoluteUri;
        string absoluteUri = new Uri(new Uri(str + (!str.EndsWith("/") ? "/" : "")), "api/ProjectLookup/UnregisterProjectsByCookie/{licenseGuid}/{userName}").ToString();
        // Two placeholders are filled, each escaped on its own. For example, a userName of a b/c
        // becomes a%20b%2Fc, so spaces and slashes in names cannot change the route.
        absoluteUri = absoluteUri.Replace("{licenseGuid}", Uri.EscapeDataString(licenseGuid)).Replace("{userName}", Uri.EscapeDataString(userName));
        HttpRequestMessage httpRequest = new HttpRequestMessage();
        httpRequest.Method = new HttpMethod("PATCH");
        httpRequest.RequestUri = new Uri(absoluteUri);
        if (customHeaders != null)
        {
          foreach (KeyValuePair<string, List<string>> customHeader in customHeaders)
          {
            if (httpRequest.Headers.Contains(customHeader.Key))
              httpRequest.Headers.Remove(customHeader.Key);
            httpRequest.Headers.TryAddWithoutValidation(customHeader.Key, customHeader.Value);
          }
        }
        string content = null;
        if (projectCookieList != null)
        {
          // The cookie list is serialized as a JSON array of strings. For example, cookies x and y
          // produce the body ["x","y"].
          content = SafeJsonConvert.SerializeObject(projectCookieList, this.SerializationSettings);
          httpRequest.Content = new StringContent(content, Encoding.UTF8);
          httpRequest.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
        }
        if (this.Credentials != null)
        {
          cancellationToken.ThrowIfCancellationRequested();
          await this.Credentials.ProcessHttpRequestAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        }
        if (shouldTrace)
          ServiceClientTracing.SendRequest(invocationId, httpRequest);
        cancellationToken.ThrowIfCancellationRequested();
        // The shared HttpClient sends the request and the call waits for the reply.
        // ConfigureAwait(false) keeps the continuations off any captured synchronization context,
        // as in every await of this class.
        HttpResponseMessage httpResponse = await this.HttpClient.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        if (shouldTrace)
          ServiceClientTracing.ReceiveResponse(invocationId, httpResponse);
        System.Net.HttpStatusCode statusCode = httpResponse.StatusCode;
        cancellationToken.ThrowIfCancellationRequested();
        string responseContent = null;
        // Same success rule as the other methods: only 200 is accepted, whatever the endpoint
        // returns for an unregister call.
        if (statusCode != HttpStatusCode.OK)
        {
          HttpOperationException ex = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'", statusCode));
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          ex.Request = new HttpRequestMessageWrapper(httpRequest, content);
          ex.Response = new HttpResponseMessageWrapper(httpResponse, responseContent);
          if (shouldTrace)
            ServiceClientTracing.Error(invocationId, ex);
          httpRequest.Dispose();
          if (httpResponse != null)
            httpResponse.Dispose();
          throw ex;
        }
        HttpOperationResponse<IList<ProjectInfo>> httpOperationResponse2 = new HttpOperationResponse<IList<ProjectInfo>>();
        httpOperationResponse2.Request = httpRequest;
        httpOperationResponse2.Response = httpResponse;
        HttpOperationResponse<IList<ProjectInfo>> result = httpOperationResponse2;
        if (statusCode == HttpStatusCode.OK)
        {
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          try
          {
            // A 200 reply is expected to hold a JSON array of ProjectInfo. A JSON null body gives
            // Body = null, not an empty list.
            result.Body = SafeJsonConvert.DeserializeObject<IList<ProjectInfo>>(responseContent, this.DeserializationSettings);
          }
          catch (JsonException ex)
          {
            httpRequest.Dispose();
            if (httpResponse != null)
              httpResponse.Dispose();
            // A reply that is not valid JSON for a ProjectInfo list becomes a
            // SerializationException, after both messages have been disposed.
            throw new SerializationException("Unable to deserialize the response.", responseContent, ex);
          }
        }
        if (shouldTrace)
          ServiceClientTracing.Exit(invocationId, result);
        httpOperationResponse1 = result;
      }
      return httpOperationResponse1;
    }

    /// <summary>
    /// Unregister project(s) by project cookie(s) and user name, v2.
    /// </summary>
    /// <param name="licenseGuid">The license GUID.</param>
    /// <param name="requestOption">Request option</param>
    /// <param name="customHeaders">
    /// Headers that will be added to request.
    /// </param>
    /// <param name="cancellationToken">
    /// The cancellation token.
    /// </param>
    /// <exception cref="Microsoft.Rest.HttpOperationException">
    /// Thrown when the operation returned an invalid status code
    /// </exception>
    /// <exception cref="Microsoft.Rest.SerializationException">
    /// Thrown when unable to deserialize the response
    /// </exception>
    /// <return>
    /// A response object containing the response body and response headers.
    /// </return>
    public async Task<HttpOperationResponse<IList<ProjectInfo>>> UnregisterProjectsByCookieV2WithHttpMessagesAsync(
      string licenseGuid,
      RequestOptionUserNameAndProjectCookies requestOption,
      Dictionary<string, List<string>> customHeaders = null,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      // Unlike the first unregister method, this variant carries the user name and cookies inside
      // one request object in the JSON body, so the URL holds only the license GUID.
      HttpOperationResponse<IList<ProjectInfo>> httpOperationResponse;
      if (licenseGuid == null)
      {
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (licenseGuid));
        throw validationException;
      }
      else if (requestOption == null)
      {
        // Only the wrapper object is checked here. Its contents are serialized as they are,
        // without any null checks of their own in this method.
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (requestOption));
        throw validationException;
      }
      else
      {
        bool shouldTrace = ServiceClientTracing.IsEnabled;
        string invocationId = null;
        if (shouldTrace)
        {
          invocationId = ServiceClientTracing.NextInvocationId.ToString();
          Dictionary<string, object> tracingParameters = new Dictionary<string, object>();
          tracingParameters.Add(nameof (licenseGuid), licenseGuid);
          tracingParameters.Add(nameof (requestOption), requestOption);
          tracingParameters.Add("cancellationToken", cancellationToken);
          ServiceClientTracing.Enter(invocationId, this, "UnregisterProjectsByCookieV2", tracingParameters);
        }
        string str = this.BaseUri.AbsoluteUri;
        // Only one placeholder exists in this route, so no user name appears in the URL or in
        // server access logs for the path.
        string absoluteUri = new Uri(new Uri(str + (!str.EndsWith("/") ? "/" : "")), "api/ProjectLookup/UnregisterProjectsByCookieV2/{licenseGuid}").ToString();
        absoluteUri = absoluteUri.Replace("{licenseGuid}", Uri.EscapeDataString(licenseGuid));
        HttpRequestMessage httpRequest = new HttpRequestMessage();
        httpRequest.Method = new HttpMethod("PATCH");
        httpRequest.RequestUri = new Uri(absoluteUri);
        if (customHeaders != null)
        {
          foreach (KeyValuePair<string, List<string>> customHeader in customHeaders)
          {
            if (httpRequest.Headers.Contains(customHeader.Key))
              httpRequest.Headers.Remove(customHeader.Key);
            httpRequest.Headers.TryAddWithoutValidation(customHeader.Key, customHeader.Value);
          }
        }
        string content = null;
        if (requestOption != null)
        {
          // The whole option object is serialized with SerializationSettings, so the property
          // names and null handling in the body follow those settings.
          content = SafeJsonConvert.SerializeObject(requestOption, this.SerializationSettings);
          httpRequest.Content = new StringContent(content, Encoding.UTF8);
          httpRequest.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
        }
        if (this.Credentials != null)
        {
          cancellationToken.ThrowIfCancellationRequested();
          await this.Credentials.ProcessHttpRequestAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        }
        if (shouldTrace)
          ServiceClientTracing.SendRequest(invocationId, httpRequest);
        cancellationToken.ThrowIfCancellationRequested();
        HttpResponseMessage httpResponse = await this.HttpClient.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        if (shouldTrace)
          ServiceClientTracing.ReceiveResponse(invocationId, httpResponse);
        System.Net.HttpStatusCode statusCode = httpResponse.StatusCode;
        cancellationToken.ThrowIfCancellationRequested();
        string responseContent = null;
        // A non-200 reply is reported with both the sent JSON and the received text attached to
        // the exception.
        if (statusCode != HttpStatusCode.OK)
        {
          HttpOperationException ex = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'", statusCode));
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          ex.Request = new HttpRequestMessageWrapper(httpRequest, content);
          ex.Response = new HttpResponseMessageWrapper(httpResponse, responseContent);
          if (shouldTrace)
            ServiceClientTracing.Error(invocationId, ex);
          httpRequest.Dispose();
          if (httpResponse != null)
            httpResponse.Dispose();
          throw ex;
        }
        HttpOperationResponse<IList<ProjectInfo>> httpOperationResponse1 = new HttpOperationResponse<IList<ProjectInfo>>();
        httpOperationResponse1.Request = httpRequest;
        httpOperationResponse1.Response = httpResponse;
        HttpOperationResponse<IList<ProjectInfo>> result = httpOperationResponse1;
        if (statusCode == HttpStatusCode.OK)
        {
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          try
          {
            // The result type matches UnregisterProjectsByCookie, so callers can handle both
            // versions' replies the same way.
            result.Body = SafeJsonConvert.DeserializeObject<IList<ProjectInfo>>(responseContent, this.DeserializationSettings);
          }
          catch (JsonException ex)
          {
            httpRequest.Dispose();
            if (httpResponse != null)
              httpResponse.Dispose();
            throw new SerializationException("Unable to deserialize the response.", responseContent, ex);
          }
        }
        if (shouldTrace)
          ServiceClientTracing.Exit(invocationId, result);
        httpOperationResponse = result;
      }
      return httpOperationResponse;
    }

    /// <summary>
    /// Reregister project(s) by project cookie(s) and user name.
    /// </summary>
    /// <param name="licenseGuid">The license GUID.</param>
    /// <param name="userName">The user name.</param>
    /// <param name="projectCookie">
    /// Project cookie.
    /// </param>
    /// <param name="customHeaders">
    /// Headers that will be added to request.
    /// </param>
    /// <param name="cancellationToken">
    /// The cancellation token.
    /// </param>
    /// <exception cref="Microsoft.Rest.HttpOperationException">
    /// Thrown when the operation returned an invalid status code
    /// </exception>
    /// <exception cref="Microsoft.Rest.SerializationException">
    /// Thrown when unable to deserialize the response
    /// </exception>
    /// <return>
    /// A response object containing the response body and response headers.
    /// </return>
    public async Task<HttpOperationResponse<IList<ProjectInfo>>> ReregisterProjectsByCookieWithHttpMessagesAsync(
      string licenseGuid,
      string userName,
      string projectCookie,
      Dictionary<string, List<string>> customHeaders = null,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      // Returns the same list shape as the unregister calls even though only one cookie is sent.
      HttpOperationResponse<IList<ProjectInfo>> httpOperationResponse;
      if (licenseGuid == null)
      {
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (licenseGuid));
        throw validationException;
      }
      else if (userName == null)
      {
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (userName));
        throw validationException;
      }
      else if (projectCookie == null)
      {
        // A null cookie is rejected, although the cookie travels in the body rather than the path.
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (projectCookie));
        throw validationException;
      }
      else
      {
        bool shouldTrace = ServiceClientTracing.IsEnabled;
        string invocationId = null;
        if (shouldTrace)
        {
          invocationId = ServiceClientTracing.NextInvocationId.ToString();
          Dictionary<string, object> tracingParameters = new Dictionary<string, object>();
          tracingParameters.Add(nameof (licenseGuid), licenseGuid);
          tracingParameters.Add(nameof (userName), userName);
          tracingParameters.Add(nameof (projectCookie), projectCookie);
          tracingParameters.Add("cancellationToken", cancellationToken);
          ServiceClientTracing.Enter(invocationId, this, "ReregisterProjectsByCookie", tracingParameters);
        }
        string str = this.BaseUri.AbsoluteUri;
        string absoluteUri = new Uri(new Uri(str + (!str.EndsWith("/") ? "/" : "")), "api/ProjectLookup/ReregisterProjectsByCookie/{licenseGuid}/{userName}").ToString();
        // The license GUID and user name go into the path, both escaped. The cookie is left for
        // the body.
        absoluteUri = absoluteUri.Replace("{licenseGuid}", Uri.EscapeDataString(licenseGuid)).Replace("{userName}", Uri.EscapeDataString(userName));
        HttpRequestMessage httpRequest = new HttpRequestMessage();
        httpRequest.Method = new HttpMethod("PATCH");
        httpRequest.RequestUri = new Uri(absoluteUri);
        if (customHeaders != null)
        {
          foreach (KeyValuePair<string, List<string>> customHeader in customHeaders)
          {
            if (httpRequest.Headers.Contains(customHeader.Key))
              httpRequest.Headers.Remove(customHeader.Key);
            httpRequest.Headers.TryAddWithoutValidation(customHeader.Key, customHeader.Value);
          }
        }
        string content = null;
        if (projectCookie != null)
        {
          // A single string is serialized as a JSON string literal, quotes included. For example,
          // a cookie abc is sent as the body "abc", not as bare text.
          content = SafeJsonConvert.SerializeObject(projectCookie, this.SerializationSettings);
          httpRequest.Content = new StringContent(content, Encoding.UTF8);
          httpRequest.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
        }
        if (this.Credentials != null)
        {
          cancellationToken.ThrowIfCancellationRequested();
          await this.Credentials.ProcessHttpRequestAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        }
        if (shouldTrace)
          ServiceClientTracing.SendRequest(invocationId, httpRequest);
        cancellationToken.ThrowIfCancellationRequested();
        // From here on the flow matches the other methods: trace the response, check cancellation,
        // then branch on the status.
        HttpResponseMessage httpResponse = await this.HttpClient.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        if (shouldTrace)
          ServiceClientTracing.ReceiveResponse(invocationId, httpResponse);
        System.Net.HttpStatusCode statusCode = httpResponse.StatusCode;
        cancellationToken.ThrowIfCancellationRequested();
        string responseContent = null;
        // Any status other than 200 throws, and on this path both messages are disposed.
        if (statusCode != HttpStatusCode.OK)
        {
          HttpOperationException ex = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'", statusCode));
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          ex.Request = new HttpRequestMessageWrapper(httpRequest, content);
          ex.Response = new HttpResponseMessageWrapper(httpResponse, responseContent);
          if (shouldTrace)
            ServiceClientTracing.Error(invocationId, ex);
          httpRequest.Dispose();
          if (httpResponse != null)
            httpResponse.Dispose();
          throw ex;
        }
        HttpOperationResponse<IList<ProjectInfo>> httpOperationResponse1 = new HttpOperationResponse<IList<ProjectInfo>>();
        httpOperationResponse1.Request = httpRequest;
        httpOperationResponse1.Response = httpResponse;
        HttpOperationResponse<IList<ProjectInfo>> result = httpOperationResponse1;
        if (statusCode == HttpStatusCode.OK)
        {
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          try
          {
            // The reply is parsed as a list even for one cookie, so it may hold zero, one or
            // several ProjectInfo entries.
            result.Body = SafeJsonConvert.DeserializeObject<IList<ProjectInfo>>(responseContent, this.DeserializationSettings);
          }
          catch (JsonException ex)
          {
            httpRequest.Dispose();
            if (httpResponse != null)
              httpResponse.Dispose();
            throw new SerializationException("Unable to deserialize the response.", responseContent, ex);
          }
        }
        if (shouldTrace)
          ServiceClientTracing.Exit(invocationId, result);
        httpOperationResponse = result;
      }
      return httpOperationResponse;
    }

    /// <summary>
    /// Deactivate project(s) by project cookie(s) and user name.
    /// </summary>
    /// <param name="licenseGuid">The license GUID.</param>
    /// <param name="requestOption">Request option</param>
    /// <param name="customHeaders">
    /// Headers that will be added to request.
    /// </param>
    /// <param name="cancellationToken">
    /// The cancellation token.
    /// </param>
    /// <exception cref="Microsoft.Rest.HttpOperationException">
    /// Thrown when the operation returned an invalid status code
    /// </exception>
    /// <exception cref="Microsoft.Rest.SerializationException">
    /// Thrown when unable to deserialize the response
    /// </exception>
    /// <return>
    /// A response object containing the response body and response headers.
    /// </return>
    public async Task<HttpOperationResponse<IList<ProjectInfo>>> DeactivateProjectsByCookieWithHttpMessagesAsync(
      string licenseGuid,
      RequestOptionUserNameAndProjectCookies requestOption,
      Dictionary<string, List<string>> customHeaders = null,
      CancellationToken cancellationToken = default(CancellationToken))
    {
      // Shares its argument shape with UnregisterProjectsByCookieV2; the two differ only in the
      // endpoint path and the trace name.
      HttpOperationResponse<IList<ProjectInfo>> httpOperationResponse;
      if (licenseGuid == null)
      {
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (licenseGuid));
        throw validationException;
      }
      else if (requestOption == null)
      {
        // The request option is required because it is the whole request body; there is no query
        // string or extra path parameter.
        ValidationException validationException = new ValidationException(ValidationRules.CannotBeNull, nameof (requestOption));
        throw validationException;
      }
      else
      {
        bool shouldTrace = ServiceClientTracing.IsEnabled;
        string invocationId = null;
        if (shouldTrace)
        {
          invocationId = ServiceClientTracing.NextInvocationId.ToString();
          Dictionary<string, object> tracingParameters = new Dictionary<string, object>();
          tracingParameters.Add(nameof (licenseGuid), licenseGuid);
          tracingParameters.Add(nameof (requestOption), requestOption);
          tracingParameters.Add("cancellationToken", cancellationToken);
          ServiceClientTracing.Enter(invocationId, this, "DeactivateProjectsByCookie", tracingParameters);
        }
        string str = this.BaseUri.AbsoluteUri;
        // Route for deactivation, with the license GUID as its only path segment.
        string absoluteUri = new Uri(new Uri(str + (!str.EndsWith("/") ? "/" : "")), "api/ProjectLookup/DeactivateProjectsByCookie/{licenseGuid}").ToString();
        absoluteUri = absoluteUri.Replace("{licenseGuid}", Uri.EscapeDataString(licenseGuid));
        HttpRequestMessage httpRequest = new HttpRequestMessage();
        httpRequest.Method = new HttpMethod("PATCH");
        httpRequest.RequestUri = new Uri(absoluteUri);
        if (customHeaders != null)
        {
          foreach (KeyValuePair<string, List<string>> customHeader in customHeaders)
          {
            if (httpRequest.Headers.Contains(customHeader.Key))
              httpRequest.Headers.Remove(customHeader.Key);
            httpRequest.Headers.TryAddWithoutValidation(customHeader.Key, customHeader.Value);
          }
        }
        string content = null;
        if (requestOption != null)
        {
          // Serializing this object is the only place the user name and cookies leave the client
          // for this call.
          content = SafeJsonConvert.SerializeObject(requestOption, this.SerializationSettings);
          httpRequest.Content = new StringContent(content, Encoding.UTF8);
          httpRequest.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json; charset=utf-8");
        }
        if (this.Credentials != null)
        {
          cancellationToken.ThrowIfCancellationRequested();
          await this.Credentials.ProcessHttpRequestAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        }
        if (shouldTrace)
          ServiceClientTracing.SendRequest(invocationId, httpRequest);
        cancellationToken.ThrowIfCancellationRequested();
        // The request object is disposed by this method only when the call fails after the send.
        // On success it is handed back inside the result.
        HttpResponseMessage httpResponse = await this.HttpClient.SendAsync(httpRequest, cancellationToken).ConfigureAwait(false);
        if (shouldTrace)
          ServiceClientTracing.ReceiveResponse(invocationId, httpResponse);
        System.Net.HttpStatusCode statusCode = httpResponse.StatusCode;
        cancellationToken.ThrowIfCancellationRequested();
        string responseContent = null;
        if (statusCode != HttpStatusCode.OK)
        {
          HttpOperationException ex = new HttpOperationException(string.Format("Operation returned an invalid status code '{0}'", statusCode));
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          ex.Request = new HttpRequestMessageWrapper(httpRequest, content);
          ex.Response = new HttpResponseMessageWrapper(httpResponse, responseContent);
          if (shouldTrace)
            ServiceClientTracing.Error(invocationId, ex);
          httpRequest.Dispose();
          if (httpResponse != null)
            httpResponse.Dispose();
          throw ex;
        }
        HttpOperationResponse<IList<ProjectInfo>> httpOperationResponse1 = new HttpOperationResponse<IList<ProjectInfo>>();
        httpOperationResponse1.Request = httpRequest;
        httpOperationResponse1.Response = httpResponse;
        HttpOperationResponse<IList<ProjectInfo>> result = httpOperationResponse1;
        if (statusCode == HttpStatusCode.OK)
        {
          responseContent = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
          try
          {
            // A 200 reply is parsed as a list of ProjectInfo with the same DeserializationSettings
            // as the other methods.
            result.Body = SafeJsonConvert.DeserializeObject<IList<ProjectInfo>>(responseContent, this.DeserializationSettings);
          }
          catch (JsonException ex)
          {
            httpRequest.Dispose();
            if (httpResponse != null)
              httpResponse.Dispose();
            throw new SerializationException("Unable to deserialize the response.", responseContent, ex);
          }
        }
        if (shouldTrace)
          ServiceClientTracing.Exit(invocationId, result);
        httpOperationResponse = result;
      }
      // The returned response holds the live request and response messages along with the parsed
      // Body.
      return httpOperationResponse;
    }
  }
}
