using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Newtonsoft.Json.Linq;
using Soap.CloudProperties.Models;
using Soap.License;
using Soap.Mapping;
using Soap.Revit.Applications;
using Xunit;

namespace Soap.Tests
{
    // The Cloud button's lists below their windows: the list view models name WPF types in their
    // constructors, and the property items the cloud entity manager makes of the records hold an
    // ImageSource field, so neither loads on Mono. What runs here is the page a list asks for
    // (GetPagedData) coming back from the back end through the client.
    public class CloudPropertiesTests : IDisposable
    {
        private static readonly PropertyInfo Licence = typeof(SoapApplication).GetProperty("LicenseInfo", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object startLicence = Licence.GetValue(null);

        public void Dispose()
        {
            Licence.SetValue(null, startLicence);
            MelreNixAppHelper.SetInstance(null);
        }

        private class Loopback : DelegatingHandler
        {
            public string Answer, Body;
            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Body = request.Content == null ? null : await request.Content.ReadAsStringAsync();
                return request.RequestUri.AbsolutePath.Contains("/GetCloudFillPatternsPaged/")
                    ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(Answer, Encoding.UTF8, "application/json") }
                    : new HttpResponseMessage(HttpStatusCode.NotFound) { Content = new StringContent("") };
            }
        }

        private class LoopbackHelper : MelreNixAppHelper
        {
            public LoopbackHelper(ISoapProdApiApp client) : base(client) { }
        }

        [Fact]
        public async Task TheFillPatternListsFirstPageComesFromTheBackEnd()
        {
            var loopback = new Loopback
            {
                Answer = "{\"TotalRecordCount\":2,\"DataList\":[" +
                         "{\"CloudPropertyGuid\":\"fp-1\",\"PropertyType\":104,\"PropertyBasicInfo\":{\"PropertyName\":\"Brick\"},\"FillPatternDetails\":{}}," +
                         "{\"CloudPropertyGuid\":\"fp-2\",\"PropertyType\":104,\"PropertyBasicInfo\":{\"PropertyName\":\"Tile\"},\"FillPatternDetails\":{}}]}"
            };
            var client = new SoapProdApiApp(new Uri("http://localhost/"), new BasicAuthenticationCredentials(), loopback);
            MelreNixAppHelper.SetInstance(new LoopbackHelper(client));
            Licence.SetValue(null, new LicenseInfo { CompanyId = "company-1" });

            var page = await MelreNixAppHelper.Instance.GetCloudFillPatternsPagedAsync(false, true, false, false, true, true, true, true,
                null, null, null, 0, CloudPropertyOperations.FIRST_PAGE_SIZE, CancellationToken.None, "-");

            Assert.Equal(new[] { "Brick", "Tile" }, page.GetDataList().Select(x => x.PropertyBasicInfo.PropertyName));
            Assert.Equal(CloudPropertyOperations.FIRST_PAGE_SIZE, (int)JObject.Parse(loopback.Body)["Top"]);
        }
    }
}
