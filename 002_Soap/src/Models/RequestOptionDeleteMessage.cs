/*
 * Identifies one message by the string AuthoredMessageGuid together with a nullable int
 * TargetType, whose values are not defined in this class; both are null unless supplied.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionDeleteMessage
    {
        [JsonProperty(PropertyName = "TargetType")]
        public int? TargetType { get; set; }
        [JsonProperty(PropertyName = "AuthoredMessageGuid")]
        public string AuthoredMessageGuid { get; set; }


        public RequestOptionDeleteMessage() { }
        public RequestOptionDeleteMessage(int? targetType = null,string authoredMessageGuid = null)
        {
            TargetType = targetType;
            AuthoredMessageGuid = authoredMessageGuid;
        }
    }
}
