/*
 * Bundles a username with one CloudPropertyChangeDataV2 object under the keys Username and
 * CloudPropertyChangeData; the nested object is held by reference, so changes the caller makes
 * afterward appear when this is serialized.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionCloudPropertyChangeData
    {
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        [JsonProperty(PropertyName = "CloudPropertyChangeData")]
        public CloudPropertyChangeDataV2 CloudPropertyChangeData { get; set; }


        public RequestOptionCloudPropertyChangeData() { }
        public RequestOptionCloudPropertyChangeData(string username = null, CloudPropertyChangeDataV2 cloudPropertyChangeData = null)
        {
            Username = username;
            CloudPropertyChangeData = cloudPropertyChangeData;
        }
    }
}
