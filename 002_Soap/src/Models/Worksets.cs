/*
 * Holds one workset's settings for JSON exchange through Newtonsoft.Json. The name, the nullable
 * option flags and the rule list are written under fixed property names. Id, AddedToProject and
 * IsOpened are ignored by the serializer and exist only at runtime. The tooltip is derived from
 * the name and the Guardian flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    [System.Serializable]
    public class Worksets
    {
        [JsonIgnore]
        public int Id { get; set; }
        [JsonIgnore]
        public bool AddedToProject { get; set; }
        [JsonIgnore]
        public bool IsOpened { get; set; }
        /// <summary>
        /// The tooltip flags worksets absent from Guardian; for example, the name "Levels" with the
        /// flag false gives "Levels (In project only)".
        /// </summary>
        public string WorksetToolTip => !WorksetExistsInGuardian ? $"{WorksetName} (In project only)" : WorksetName;
        public bool WorksetExistsInGuardian { get; set; }

        /// <summary>
        /// The name is replaced only when it differs beyond letter case. For example, passing
        /// "levels" while "Levels" is stored keeps "Levels". A null stored name is replaced by any
        /// non-null value.
        /// </summary>
        public void ModifyWorksetName(string worksetName)
        {
            if (!string.Equals(WorksetName, worksetName, global::System.StringComparison.OrdinalIgnoreCase))
            {
                WorksetName = worksetName;
            }
        }

        public Worksets()
        {
        }

        /// <summary>
        /// Every parameter is optional, yet `new Worksets()` still binds to the parameterless
        /// constructor, because C# prefers the overload that needs no default arguments.
        /// </summary>
        public Worksets(string worksetName = null, bool? isDefault = null, bool? renameSharedLevelsAndGrids = null, bool? runRuleAutomaticallyWhenNewElementAdded = null, bool? onlyAllowElementThatMatchesRules = null, bool? onlyAllowForGroup = null, bool? addWorksetToProjectWhenWorksharingEnabled = null, IList<WorksetRules> worksetRules = null)
        {
            WorksetName = worksetName;
            IsDefault = isDefault;
            RenameSharedLevelsAndGrids = renameSharedLevelsAndGrids;
            RunRuleAutomaticallyWhenNewElementAdded = runRuleAutomaticallyWhenNewElementAdded;
            OnlyAllowElementThatMatchesRules = onlyAllowElementThatMatchesRules;
            OnlyAllowForGroup = onlyAllowForGroup;
            AddWorksetToProjectWhenWorksharingEnabled = addWorksetToProjectWhenWorksharingEnabled;
            // The caller's list reference is stored as given, so later changes the caller makes to
            // that list show through here.
            WorksetRules = worksetRules;
        }

        [JsonProperty(PropertyName = "WorksetName")]
        public string WorksetName { get; set; }
        /// <summary>
        /// The option flags are nullable, so null can mark a setting as unspecified, distinct from
        /// an explicit false.
        /// </summary>
        [JsonProperty(PropertyName = "IsDefault")]
        public bool? IsDefault { get; set; }
        [JsonProperty(PropertyName = "RenameSharedLevelsAndGrids")]
        public bool? RenameSharedLevelsAndGrids { get; set; }
        [JsonProperty(PropertyName = "RunRuleAutomaticallyWhenNewElementAdded")]
        public bool? RunRuleAutomaticallyWhenNewElementAdded { get; set; }
        [JsonProperty(PropertyName = "OnlyAllowElementThatMatchesRules")]
        public bool? OnlyAllowElementThatMatchesRules { get; set; }
        [JsonProperty(PropertyName = "OnlyAllowForGroup")]
        public bool? OnlyAllowForGroup { get; set; }
        [JsonProperty(PropertyName = "AddWorksetToProjectWhenWorksharingEnabled")]
        public bool? AddWorksetToProjectWhenWorksharingEnabled { get; set; }
        [JsonProperty(PropertyName = "WorksetRules")]
        public IList<WorksetRules> WorksetRules { get; set; }
    }
}
