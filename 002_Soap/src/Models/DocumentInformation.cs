using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class DocumentInformation
    {
        public const string RVT = ".rvt";
        public const string RFA = ".rfa";
        public const string RTE = ".rte";
        public const string RFT = ".rft";

        [JsonProperty(PropertyName = "ComputerName")]
        public string ComputerName { get; set; }

        [JsonProperty(PropertyName = "FileModifiedDate")]
        public DateTime? FileModifiedDate { get; set; }

        [JsonProperty(PropertyName = "FileSize")]
        public long? FileSize { get; set; }

        [JsonProperty(PropertyName = "IsFamily")]
        public bool? IsFamily { get; set; }

        [JsonProperty(PropertyName = "IsProjectTemplate")]
        public bool IsProjectTemplate { get; set; }

        [JsonProperty(PropertyName = "IsWorkshared")]
        public bool? IsWorkshared { get; set; }

        [JsonProperty(PropertyName = "ProjectName")]
        public string ProjectName { get; set; }

        [JsonProperty(PropertyName = "ProjectPath")]
        public string ProjectPath { get; set; }

        public static bool IsProjectTemplatePath(string pathName)
        {
            return pathName != null && pathName.EndsWith(RTE, StringComparison.OrdinalIgnoreCase);
        }
    }
}
