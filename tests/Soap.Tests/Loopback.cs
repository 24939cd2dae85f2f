using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Soap.License;
using Soap.Mapping;
using Soap.Revit.Applications;

namespace Soap.Tests
{
    /// <summary>The back end on this machine, behind its own client: keeps each request with its body and answers
    /// each at Status with the JSON set for the operation its path names (made from the request's body), else null.</summary>
    public class Loopback : DelegatingHandler
    {
        public readonly Dictionary<string, Func<string, string>> Answers = new Dictionary<string, Func<string, string>>();
        public readonly List<(HttpRequestMessage Request, string Body)> Requests = new List<(HttpRequestMessage, string)>();
        public HttpStatusCode Status = HttpStatusCode.OK;
        public readonly SoapProdApiApp Client;

        public Loopback() { Client = new SoapProdApiApp(new Uri("http://localhost/"), new BasicAuthenticationCredentials(), this); }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content == null ? null : await request.Content.ReadAsStringAsync();
            lock (Requests) Requests.Add((request, body));
            var answer = Answers.FirstOrDefault(x => Names(request, x.Key)).Value;
            return new HttpResponseMessage(Status) { Content = new StringContent(answer?.Invoke(body) ?? "null", Encoding.UTF8, "application/json") };
        }

        private static bool Names(HttpRequestMessage request, string operation) => (request.RequestUri.AbsolutePath + "/").Contains("/" + operation + "/");

        /// <summary>The body of the one request made to that operation.</summary>
        public string BodyOf(string operation) { lock (Requests) return Requests.Single(x => Names(x.Request, operation)).Body; }
    }

    /// <summary>Tests whose back end is a Loopback behind the program's helper; each test's end puts the start's
    /// licence and helper back.</summary>
    public abstract class LoopbackTests : IDisposable
    {
        private static readonly PropertyInfo Licence = typeof(SoapApplication).GetProperty("LicenseInfo", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object startLicence = Licence.GetValue(null);

        private class Helper : MelreNixAppHelper
        {
            public Helper(ISoapProdApiApp client) : base(client) { }
        }

        /// <summary>Makes a new Loopback the back end of both clients of the program's helper, signed in as an
        /// unlicensed user of company-1.</summary>
        protected static Loopback Connect()
        {
            var loopback = new Loopback();
            var helper = new Helper(loopback.Client);
            typeof(MelreNixAppHelper).GetField("_apiClientWithHigherTimeout", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(helper, loopback.Client);
            MelreNixAppHelper.SetInstance(helper);
            Licence.SetValue(null, new LicenseInfo { CompanyId = "company-1", UserName = "user@example.com" });
            return loopback;
        }

        public void Dispose()
        {
            Licence.SetValue(null, startLicence);
            MelreNixAppHelper.SetInstance(null);
        }
    }
}
