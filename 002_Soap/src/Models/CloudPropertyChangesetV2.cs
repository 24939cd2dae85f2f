using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class CloudPropertyChangesetV2
    {
        [JsonProperty(PropertyName = "ChangesetCustomGuid")]
        public string ChangesetCustomGuid { get; set; }
    }
}
