using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Rest;
using Soap.Mapping;
using Soap.Models;
using Xunit;

namespace Soap.Tests
{
    // The back-end client over a loopback: an operation's request and answer, its routes, and the back end refusing
    // a call (the client throws HttpOperationException with the status and body), and the helper's validation token.
    public class SoapProdApiAppTests : LoopbackTests
    {
        [Fact]
        public async Task GetRTFMessageFromGUIDAsync_posts_the_guid_and_reads_the_message()
        {
            var loopback = new Loopback();
            loopback.Answers["GetRTFMessageFromGUID"] = _ => "\"{\\\\rtf1 hello}\"";

            var message = await loopback.Client.GetRTFMessageFromGUIDAsync("lic-1", "msg-2");

            var request = loopback.Requests.Single();
            Assert.Equal(HttpMethod.Post, request.Request.Method);
            Assert.Equal("http://localhost/api/Company/GetRTFMessageFromGUID/lic-1", request.Request.RequestUri.ToString());
            Assert.Equal("\"msg-2\"", request.Body);
            Assert.Equal("{\\rtf1 hello}", message);
        }

        [Fact]
        public async Task Added_operations_go_to_the_controller_of_their_siblings()
        {
            var loopback = new Loopback();

            await loopback.Client.ActivateProjectsByCookieAsync("lic-1", new RequestOptionUserNameAndProjectCookies("me", new[] { "c1" }));
            await loopback.Client.RefreshCompanyInfoAsync("lic-1");
            await loopback.Client.GetServerUTCTimeAsync();

            Assert.Equal(new[] { "http://localhost/api/ProjectLookup/ActivateProjectsByCookie/lic-1",
                "http://localhost/api/Company/RefreshCompanyInfo/lic-1", "http://localhost/api/GetServerUTCTime" },
                loopback.Requests.Select(x => x.Request.RequestUri.ToString()));
        }

        [Fact]
        public async Task AServerErrorThrowsWithTheStatusAndBody()
        {
            var loopback = new Loopback { Status = HttpStatusCode.InternalServerError };
            loopback.Answers["GetRTFMessageFromGUID"] = _ => "server failed";

            var error = await Assert.ThrowsAsync<HttpOperationException>(() => loopback.Client.GetRTFMessageFromGUIDAsync("lic-1", "msg-2"));

            Assert.Equal(HttpStatusCode.InternalServerError, error.Response.StatusCode);
            Assert.Equal("server failed", error.Response.Content);
        }

        [Fact]
        public async Task AValidationTokenThatDidNotComeIsAskedForAgainAtTheNextCall()
        {
            var backEnd = Connect();
            await MelreNixAppHelper.Instance.RefreshCompanyInfoAsync();
            backEnd.Answers["GetDESToken"] = _ => "{\"Token\":\"token-1\"}";

            await MelreNixAppHelper.Instance.RefreshCompanyInfoAsync();

            var call = backEnd.Requests.Last(x => x.Request.RequestUri.AbsolutePath.Contains("/RefreshCompanyInfo/")).Request;
            Assert.Equal("token-1", call.Headers.GetValues("X-GUARDIAN-VALIDATION-TOKEN-V23").Single());
        }

        [Fact]
        public async Task CreatedIsNoAnswerToAMessageRequest()
        {
            await Assert.ThrowsAsync<HttpOperationException>(
                () => new Loopback { Status = HttpStatusCode.Created }.Client.GetRTFMessageFromGUIDAsync("lic-1", "msg-2"));
        }
    }
}
