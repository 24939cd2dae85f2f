using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class CloudProperty
    {
        [JsonProperty(PropertyName = "CloudPropertyGuid")]
        public string CloudPropertyGuid { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "GuardianDisplayUnitSystem")]
        public int? GuardianDisplayUnitSystem { get; set; }

        [JsonProperty(PropertyName = "LinePatternDetails")]
        public LinePatternPropertyDetails LinePatternDetails { get; set; }

        [JsonProperty(PropertyName = "LineStyleDetails")]
        public LineStylePropertyDetails LineStyleDetails { get; set; }

        [JsonProperty(PropertyName = "ParameterCollection")]
        public List<GuardianParameter> ParameterCollection { get; set; }

        [JsonProperty(PropertyName = "ParameterDetails")]
        public ParameterPropertyDetails ParameterDetails { get; set; }

        [JsonProperty(PropertyName = "PropertyBasicInfo")]
        public PropertyBasicInfo PropertyBasicInfo { get; set; }

        [JsonProperty(PropertyName = "PropertyType")]
        public int? PropertyType { get; set; }

        [JsonProperty(PropertyName = "ViewFilterDetails")]
        public ViewFilterPropertyDetails ViewFilterDetails { get; set; }
    }
}
