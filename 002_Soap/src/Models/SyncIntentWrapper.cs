using Newtonsoft.Json;
using System;


namespace Soap.Models
{
    
    /// <summary>
    /// Wraps a SyncIntent together with a timestamp and the id of the caller.
    /// </summary>
    public class SyncIntentWrapper
    {
        /// <summary>
        /// Initializes a new instance of the SyncIntentWrapper class.
        /// </summary>
        public SyncIntentWrapper() { }

        /// <summary>
        /// Initializes a new instance of the SyncIntentWrapper class.
        /// </summary>
        public SyncIntentWrapper(SyncIntent syncIntent = null, System.DateTime? cosmosTimeStamp = null, string callerId = null)
        {
            SyncIntent = syncIntent;
            CosmosTimeStamp = cosmosTimeStamp;
            CallerId = callerId;
        }
        
        [JsonProperty(PropertyName = "SyncIntent")]
        public SyncIntent SyncIntent { get; set; }

        /// <summary>
        /// This is nullable and may be absent in the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "CosmosTimeStamp")]
        public System.DateTime? CosmosTimeStamp { get; set; }

        [JsonProperty(PropertyName = "CallerId")]
        public string CallerId { get; set; }

    }
}
