/*
 * Downloads the bytes at a URL asynchronously, returning null for a blank URL or when the download
 * throws.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace Soap.Utils
{
    public static class DownloadUtils
    {
        public static async Task<byte[]> DownloadDataAsyc(string url)
        {
            byte[] output = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(url))
                {
                    output = await new WebClient().DownloadDataTaskAsync(url);
                }
            }
            catch (Exception)
            {
            }
            // A null result doesn't show whether the URL was blank or the download failed.
            return output;
        }
    }
}
