using System.Collections.Generic;
using MelreNix.Model.NestedCondition.Condition;

namespace Soap.NestedCondition
{
    /// <summary>
    /// The conditions a feature's rules may use: for each condition kind, the config that says
    /// where its tested value comes from and whether text compares case-sensitively.
    /// GetFeatureSetFor builds the set of a feature.
    /// </summary>
    public partial class FeatureConditionSet
    {
        /// <summary>
        /// Configs may cover more kinds than the feature offers, so a stored condition of another
        /// kind still finds its value.
        /// </summary>
        public FeatureConditionSet(NestedConditionFeatureSetTypes featureSetType, IEnumerable<ConditionConfig> conditionConfigs, IEnumerable<MasterConditionType> offeredConditionTypes)
        {
            FeatureSetType = featureSetType;
            foreach (var conditionConfig in conditionConfigs)
            {
                ConditionConfigList[conditionConfig.MasterConditionType] = conditionConfig;
            }

            MasterConditionTypeList.AddRange(offeredConditionTypes);
        }

        public NestedConditionFeatureSetTypes FeatureSetType { get; }

        public Dictionary<MasterConditionType, ConditionConfig> ConditionConfigList { get; } = new Dictionary<MasterConditionType, ConditionConfig>();

        /// <summary>
        /// The kinds offered when a condition is added, in the order the feature lists them.
        /// </summary>
        public List<MasterConditionType> MasterConditionTypeList { get; } = new List<MasterConditionType>();

        /// <summary>
        /// A kind with no config, or with no choice made, compares ignoring case.
        /// </summary>
        public bool IsCaseSensitive(MasterConditionType masterConditionType)
        {
            return ConditionConfigList.TryGetValue(masterConditionType, out var conditionConfig) && (conditionConfig.CaseSensitive ?? false);
        }
    }
}
