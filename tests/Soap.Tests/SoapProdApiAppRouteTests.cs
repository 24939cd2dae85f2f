using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Soap.Models;
using Xunit;

namespace Soap.Tests
{
    public class SoapProdApiAppRouteTests
    {
        private class RouteHandler : DelegatingHandler
        {
            public readonly List<string> Urls = new List<string>();

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Urls.Add(request.RequestUri.ToString());
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("null") });
            }
        }

        [Fact]
        public async Task Added_operations_go_to_the_controller_of_their_siblings()
        {
            var handler = new RouteHandler();
            var client = new SoapProdApiApp(new Uri("http://localhost/"), new BasicAuthenticationCredentials(), handler);

            await client.ActivateProjectsByCookieAsync("lic-1", new RequestOptionUserNameAndProjectCookies("me", new[] { "c1" }));
            await client.RefreshCompanyInfoAsync("lic-1");
            await client.GetServerUTCTimeAsync();

            Assert.Equal(new[] { "http://localhost/api/ProjectLookup/ActivateProjectsByCookie/lic-1",
                "http://localhost/api/Company/RefreshCompanyInfo/lic-1", "http://localhost/api/GetServerUTCTime" }, handler.Urls);
        }
    }
}
