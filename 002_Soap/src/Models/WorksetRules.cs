using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// One rule of a workset: the conditions an element must all pass to belong to it, by
    /// category, linked file name, family name, family type name and parameter value.
    /// </summary>
    [Serializable]
    public class WorksetRules
    {
        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName { get; set; }

        [JsonProperty(PropertyName = "CategoryRules")]
        public IList<CategoryRules> CategoryRules { get; set; }

        [JsonProperty(PropertyName = "FileNameRules")]
        public IList<StringRule> FileNameRules { get; set; }

        [JsonProperty(PropertyName = "FamilyNameRules")]
        public IList<StringRule> FamilyNameRules { get; set; }

        [JsonProperty(PropertyName = "FamilyTypeNameRules")]
        public IList<StringRule> FamilyTypeNameRules { get; set; }

        [JsonProperty(PropertyName = "ParameterRules")]
        public IList<ParameterRules> ParameterRules { get; set; }
    }

    /// <summary>A comparison of one parameter's value, with the parameter's id, name and type.</summary>
    [Serializable]
    public class ParameterRules : StringRule
    {
        [JsonProperty(PropertyName = "Id")]
        public long? Id { get; set; }

        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "ParameterType")]
        public GuardianParameterType ParameterType { get; set; }
    }
}
