namespace Soap.Models
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// throw away token that serves single purpose once. no entityDBSO inheritan<
    /// </summary>
    public class DESToken
    {
        /// <summary>
        /// Token valid until ValidTillUtc, a time meant to be read as UTC; nothing here enforces
        /// the expiry.
        /// </summary>
        public DESToken() { }

        public DESToken(string token = null, DateTime? validTillUtc = null)
        {
            this.Token = token;
            this.ValidTillUtc = validTillUtc;
        }


        [JsonProperty(PropertyName = "Token")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "ValidTillUtc")]
        public DateTime? ValidTillUtc { get; set; }
    }
}
