using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Soap;
using Xunit;

namespace Soap.Tests
{
    public class SoapProdApiAppTests
    {
        /// <summary>Answers every request itself and keeps the last one.</summary>
        private class LoopbackHandler : DelegatingHandler
        {
            public HttpRequestMessage Request;
            public string RequestBody;

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Request = request;
                RequestBody = request.Content == null ? null : await request.Content.ReadAsStringAsync();
                return new HttpResponseMessage(HttpStatusCode.OK)
                {
                    Content = new StringContent("\"{\\\\rtf1 hello}\"", Encoding.UTF8, "application/json")
                };
            }
        }

        [Fact]
        public async Task GetRTFMessageFromGUIDAsync_posts_the_guid_and_reads_the_message()
        {
            var handler = new LoopbackHandler();
            var client = new SoapProdApiApp(new Uri("http://localhost/"), new BasicAuthenticationCredentials(), handler);

            var message = await client.GetRTFMessageFromGUIDAsync("lic-1", "msg-2");

            Assert.Equal(HttpMethod.Post, handler.Request.Method);
            Assert.Equal("http://localhost/api/Company/GetRTFMessageFromGUID/lic-1", handler.Request.RequestUri.ToString());
            Assert.Equal("\"msg-2\"", handler.RequestBody);
            Assert.Equal("{\\rtf1 hello}", message);
        }
    }
}
