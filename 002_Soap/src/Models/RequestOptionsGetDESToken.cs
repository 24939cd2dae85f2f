/*
 * Bundles six strings into one JSON request body: an access token, a user name, a license id, a
 * privilege and two info strings, each under the name in its JsonProperty attribute. The second
 * constructor stores each argument as given, so nothing here parses or validates any value.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class RequestOptionsGetDESToken
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetDESToken class.
        /// </summary>
        public RequestOptionsGetDESToken()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetDESToken class.
        /// </summary>
        public RequestOptionsGetDESToken(string gatewayAccessToken = null, string username = null, string licenseGuid = null, string privilege = null, string revitInfo = null, string guardianInfo = null)
        {
            GatewayAccessToken = gatewayAccessToken;
            Username = username;
            LicenseGuid = licenseGuid;
            Privilege = privilege;
            RevitInfo = revitInfo;
            GuardianInfo = guardianInfo;
        }

        [JsonProperty(PropertyName = "GatewayAccessToken")]
        public string GatewayAccessToken { get; set; }

        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "LicenseGuid")]
        public string LicenseGuid { get; set; }

        /// <summary>
        /// Privilege is a plain string rather than an enum, so nothing here limits it to a fixed
        /// set of values.
        /// </summary>
        [JsonProperty(PropertyName = "Privilege")]
        public string Privilege { get; set; }

        [JsonProperty(PropertyName = "RevitInfo")]
        public string RevitInfo { get; set; }

        [JsonProperty(PropertyName = "GuardianInfo")]
        public string GuardianInfo { get; set; }
    }
}
