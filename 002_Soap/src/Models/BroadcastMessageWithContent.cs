using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class BroadcastMessageWithContent
    {
        [JsonProperty(PropertyName = "AuthoredMessage")]
        public AuthoredMessage AuthoredMessage { get; set; }

        [JsonProperty(PropertyName = "BroadcastMessage")]
        public BroadcastMessageExtended BroadcastMessage { get; set; }

        [JsonIgnore]
        public Soap.Messaging.BroadcastMessageViewModel BroadcastMessageViewModel { get; set; }

        [JsonIgnore]
        public bool ContentLoaded { get; set; }
    }
}
