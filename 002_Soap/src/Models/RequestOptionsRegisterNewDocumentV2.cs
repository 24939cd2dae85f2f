using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class RequestOptionsRegisterNewDocumentV2
    {
        [JsonProperty(PropertyName = "ActiveAdminEmailAddress")]
        public string ActiveAdminEmailAddress { get; set; }
    }
}
