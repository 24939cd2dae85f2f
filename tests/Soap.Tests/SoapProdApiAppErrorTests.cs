using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Soap;
using Xunit;

namespace Soap.Tests
{
    // The back end refusing a call: the client throws HttpOperationException with the status and body.
    public class SoapProdApiAppErrorTests
    {
        private class StatusHandler : DelegatingHandler
        {
            private readonly HttpStatusCode _status;

            public StatusHandler(HttpStatusCode status) { _status = status; }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                Task.FromResult(new HttpResponseMessage(_status) { Content = new StringContent("server failed") });
        }

        private static SoapProdApiApp Client(HttpStatusCode status) =>
            new SoapProdApiApp(new Uri("http://localhost/"), new BasicAuthenticationCredentials(), new StatusHandler(status));

        [Fact]
        public async Task AServerErrorThrowsWithTheStatusAndBody()
        {
            var error = await Assert.ThrowsAsync<HttpOperationException>(
                () => Client(HttpStatusCode.InternalServerError).GetRTFMessageFromGUIDAsync("lic-1", "msg-2"));

            Assert.Equal(HttpStatusCode.InternalServerError, error.Response.StatusCode);
            Assert.Equal("server failed", error.Response.Content);
        }

        [Fact]
        public async Task CreatedIsNoAnswerToAMessageRequest()
        {
            await Assert.ThrowsAsync<HttpOperationException>(
                () => Client(HttpStatusCode.Created).GetRTFMessageFromGUIDAsync("lic-1", "msg-2"));
        }
    }
}
