/*
 * Pairs a RevitSession and a UserSession in one JSON body, each nested under its own key.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsLogUserSession
    {
        public RequestOptionsLogUserSession() { }
        /// <summary>
        /// Both arguments are optional, so either session may be sent as null on its own.
        /// </summary>
        public RequestOptionsLogUserSession(global::Soap.Models.RevitSession revitSession = null, global::Soap.Models.UserSession userSession = null)
        {
            this.RevitSession = revitSession;
            this.UserSession = userSession;
        }
        [JsonProperty(PropertyName = "RevitSession")]
        public global::Soap.Models.RevitSession RevitSession { get; set; }

        [JsonProperty(PropertyName = "UserSession")]
        public global::Soap.Models.UserSession UserSession { get; set; }
    }
}
