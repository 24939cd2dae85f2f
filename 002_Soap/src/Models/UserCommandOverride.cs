using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class UserCommandOverride
    {
        [JsonProperty(PropertyName = "CmdName")]
        public string CmdName { get; set; }

        [JsonProperty(PropertyName = "CmdPrpsCode")]
        public string CmdPrpsCode { get; set; }

        [JsonProperty(PropertyName = "CmdSnoozePref")]
        public int? CmdSnoozePref { get; set; }

        [JsonProperty(PropertyName = "CommandName")]
        public string CommandName { get; set; }

        [JsonProperty(PropertyName = "CommandOverrideDate")]
        public DateTime CommandOverrideDate { get; set; }

        [JsonProperty(PropertyName = "CommandPurposeCode")]
        public string CommandPurposeCode { get; set; }

        [JsonProperty(PropertyName = "CommandSnoozePreference")]
        public int? CommandSnoozePreference { get; set; }

        [JsonProperty(PropertyName = "OverrideDate")]
        public DateTime? OverrideDate { get; set; }

        [JsonProperty(PropertyName = "RuleGuid")]
        public string RuleGuid { get; set; }

        [JsonProperty(PropertyName = "SettingsType")]
        public int? SettingsType { get; set; }

        [JsonProperty(PropertyName = "UserCanEdit")]
        public bool? UserCanEdit { get; set; }
    }
}
