/*
 * Wraps a single RevitSession object under the RevitSession JSON key, so it is sent as a nested
 * object rather than flattened into the body.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsLogRevitSession
    {
        public RequestOptionsLogRevitSession() { }
        public RequestOptionsLogRevitSession(global::Soap.Models.RevitSession revitSession = null)
        {
            this.RevitSession = revitSession;
        }
        [JsonProperty(PropertyName = "RevitSession")]
        public global::Soap.Models.RevitSession RevitSession { get; set; }
    }
}
