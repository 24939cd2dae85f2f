using System;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using MelreNix.Model.NestedCondition.Condition;

namespace Soap.Models
{
    /// <summary>
    /// What every single condition offers to the set that holds it and to the JSON reader.
    /// </summary>
    public interface ISingleCondition
    {
        int MasterConditionType { get; set; }

        bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet);
    }

    /// <summary>
    /// Only the stored type code of a condition; SingleConditionConverter reads each JSON element
    /// as this first to learn which class the element is.
    /// </summary>
    [Serializable]
    public class SingleConditionInternalBase : NotifyPropertyBase
    {
        private int _masterConditionType;

        public int MasterConditionType
        {
            get => _masterConditionType;
            set => SetProperty(ref _masterConditionType, value);
        }
    }

    /// <summary>
    /// Base of the single conditions. LoadCondition prepares a condition for editing (options,
    /// default operator), FinalizeCondition stores the edited state, ValidateCondition tells if it
    /// is complete, and Evaluate tests it against a context, reading the tested value through the
    /// feature set's config for MasterConditionTypeEnum.
    /// </summary>
    [Serializable]
    public class SingleConditionBase : SingleConditionInternalBase, ISingleCondition
    {
        [JsonIgnore]
        [ComparerIgnore]
        public MasterConditionType MasterConditionTypeEnum => (MasterConditionType)MasterConditionType;

        [JsonIgnore]
        [ComparerIgnore]
        public virtual string ShortCaption => Soap.Extensions.EnumExtension.GetDescription(MasterConditionTypeEnum) ?? MasterConditionTypeEnum.ToString();

        /// <summary>
        /// Loads with no design-time document, as the default settings build their conditions.
        /// </summary>
        public void LoadCondition()
        {
            LoadCondition(null);
        }

        public virtual void LoadCondition(DesignTimeContext designTimeContext)
        {
        }

        public virtual void FinalizeCondition()
        {
        }

        [ComparerIgnore]
        public virtual bool ValidateCondition()
        {
            return true;
        }

        /// <summary>
        /// A condition kind that does not evaluate itself never matches.
        /// </summary>
        public virtual bool Evaluate(ConditionEvaluationContext context, FeatureConditionSet featureConditionSet)
        {
            return false;
        }
    }
}
