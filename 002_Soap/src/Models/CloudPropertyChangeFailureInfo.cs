/*
 * Describes one cloud property change that did not go through, by Guid, name and reason code, all
 * kept as strings for Json.NET.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class CloudPropertyChangeFailureInfo
    {
        public CloudPropertyChangeFailureInfo() { }

        public CloudPropertyChangeFailureInfo(string cloudPropertyGuidProposedOrRead = null, string cloudPropertyName = null, string reasonCode = null)
        {
            this.CloudPropertyGuidProposedOrRead = cloudPropertyGuidProposedOrRead;
            this.CloudPropertyName = cloudPropertyName;
            this.ReasonCode = reasonCode;
        }

        /// <summary>
        /// The JSON key is CloudPropertyGuid_proposedOrRead, with an underscore and a suffix casing
        /// the C# name drops, so payloads must use the key form for the value to bind.
        /// </summary>
        [JsonProperty(PropertyName = "CloudPropertyGuid_proposedOrRead")]
        public string CloudPropertyGuidProposedOrRead { get; set; }

        [JsonProperty(PropertyName = "CloudPropertyName")]
        public string CloudPropertyName { get; set; }

        /// <summary>
        /// not initiating the class CloudPropertyFailureReasonCode since it is restricted to be defined in the param level.
        /// </summary>
        [JsonProperty(PropertyName = "ReasonCode")]
        public string ReasonCode { get; set; }
    }
}
