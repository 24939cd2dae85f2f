/*
 * Decides whether the machine can reach the internet. IsConnectedToInternet first asks the Windows
 * wininet InternetGetConnectedState API, and only if that reports a connection does it probe
 * further. The probes run in order: a ping to google.com, a ping to the Soap base host, then HTTP
 * GETs to each, stopping at the first success. The whole probe sequence is wrapped in
 * ExecutionUtils.RetryOnFailure, and any exception that escapes ends in false. CanReachHost and
 * CanPingHost offer single-host ping checks. One lazily created HttpClient is shared by all HTTP
 * probes.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security.AccessControl;

using Soap.Mapping;
using Soap.Utils;

namespace Soap.Utils
{
    class InternetConnection
    {
        private const string googleHost = "google.com";

        [DllImport("wininet.dll")]
        static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        internal static bool IsConnectedToInternet()
        {
            bool result = false;

            if (InternetGetConnectedState(out int description, 0))
            {                
                try
                {
                    // tryInternetReachWithAllMethods signals failure by throwing, which is what
                    // lets RetryOnFailure repeat it. If the exception still escapes, the empty
                    // catch leaves result false.
                    result = ExecutionUtils.RetryOnFailure(() => tryInternetReachWithAllMethods(), "canReachHost", 3, 100, false);
                }
                catch {}
            }

            return result;
        }

        private static bool tryInternetReachWithAllMethods()
        {
            // The pings here get maxRetries 0, whereas IsConnectedToInternet_old passes 3 and has
            // no outer retry.
            if (!(canReachGoogle(0) || canReachGuardianAPI(0) || canMakeHttpRequest("https://" + googleHost) || canMakeHttpRequest(MelreNixAppHelper.GetSoapBaseURL())))
                throw new ApplicationException("Couldn't reach internet");
            else return true;
        }
        internal static bool IsConnectedToInternet_old()
        {
            bool result = InternetGetConnectedState(out int description, 0);

            if (result && !(canReachGoogle(3) || canReachGuardianAPI(3) || canMakeHttpRequest("https://" + googleHost) || canMakeHttpRequest(MelreNixAppHelper.GetSoapBaseURL())))
                result = false;

            return result;
        }

        private static bool canReachGoogle(int maxRetries)
        {
            return CanReachHost(googleHost, maxRetries);
        }

        private static bool canReachGuardianAPI(int maxRetries) => CanReachHost(MelreNixAppHelper.GetSoapBaseHost(), maxRetries);
        
        public static bool CanReachHost(string host, int maxRetries = 3)
        {
            var reachabled = false;

            try
            {
                reachabled = ExecutionUtils.RetryOnFailure(() =>
                {
                    var ping = new Ping();
                    var reply = ping.Send(host, 500);

                    if (reply.Status == IPStatus.Success)
                        return true;
                    else
                        throw new ApplicationException($"Ping did not succeeded. status {reply.Status}");
                }, "canReachHost", maxRetries, 100, true);
            }
            catch (Exception)
            {
            }

            return reachabled;
        }

        /// <summary>
        /// Returns null when the ping succeeds. Otherwise it returns the exception, either the one
        /// thrown for a non-success status or one raised by Ping itself, so callers can inspect the
        /// cause instead of getting a bare false.
        /// </summary>
        public static Exception CanPingHost(string host, int timeout = 500)
        {
            try
            {
                var ping = new Ping();
                var reply = ping.Send(host, timeout);

                if (reply.Status == IPStatus.Success)
                    return null;
                else
                    throw new ApplicationException($"Ping did not succeeded. status {reply.Status}");
            }
            catch(Exception ex)
            {
                return ex;
            }
        }
        /// <summary>
        /// Created on the first HTTP probe and reused for every later one.
        /// </summary>
        private static HttpClient httpClient = null;
        private static bool canMakeHttpRequest(string url)
        {
            // Create a stopwatch instance

            var stopwatch = Stopwatch.StartNew();

            bool result = false;
            try
            {
                if (httpClient == null)
                    httpClient = new HttpClient();

                // Blocks on .Result. A non-success status returns false, while a network error or
                // timeout throws, is swallowed, and leaves result false.
                return httpClient.GetAsync(url).Result.IsSuccessStatusCode;
            }
            catch (Exception)
            {
            }
            finally
            {
                stopwatch.Stop();
            }

            return result;
        }
    }

}
