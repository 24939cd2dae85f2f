using System;
using System.Collections.Generic;
using System.Linq;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using MelreNix.Model.NestedCondition.Comparison;
using MelreNix.Model.NestedCondition.Condition;

namespace Soap.Models
{
    /// <summary>
    /// One level of a rule's condition tree: single conditions and nested sets joined by one
    /// logical operator (AND when not OR). NestedConditionHolderMetadata gives SingleConditions
    /// the converter that reads each condition as its own class.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DataAnnotations.MetadataType(typeof(NestedConditionHolderMetadata))]
    public class NestedConditionHolder : NotifyPropertyBase
    {
        private int _logicalOperator;
        private List<SingleConditionBase> _singleConditions = new List<SingleConditionBase>();
        private List<NestedConditionHolder> _nestedConditionHolders = new List<NestedConditionHolder>();

        public NestedConditionHolder() : this(LogicalOperatorType.AND)
        {
        }

        public NestedConditionHolder(LogicalOperatorType logicalOperator)
        {
            _logicalOperator = (int)logicalOperator;
        }

        public int LogicalOperator
        {
            get => _logicalOperator;
            set => SetProperty(ref _logicalOperator, value);
        }

        public List<SingleConditionBase> SingleConditions
        {
            get => _singleConditions;
            set => SetProperty(ref _singleConditions, value);
        }

        public List<NestedConditionHolder> NestedConditionHolders
        {
            get => _nestedConditionHolders;
            set => SetProperty(ref _nestedConditionHolders, value);
        }

        public bool Evaluate(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureConditionSet)
        {
            if (LogicalOperator == (int)LogicalOperatorType.OR)
            {
                return ConditionEvaluationHelper.EvaluateSet_ORStrategy(SingleConditions, NestedConditionHolders, conditionEvaluationContext, featureConditionSet);
            }

            return ConditionEvaluationHelper.EvaluateSet_ANDStrategy(SingleConditions, NestedConditionHolders, conditionEvaluationContext, featureConditionSet);
        }

        /// <summary>
        /// True when this set or any nested set holds a condition on the elements that a delete
        /// takes along, so the caller must gather those before evaluating.
        /// </summary>
        public bool DoesContainAnyDeleteDependentCondition()
        {
            return (SingleConditions?.Any(x => x != null && (x.MasterConditionTypeEnum == MasterConditionType.DeletesOtherModel
                                                             || x.MasterConditionTypeEnum == MasterConditionType.DeletesOtherAnnotation
                                                             || x.MasterConditionTypeEnum == MasterConditionType.DeletesOtherNotInCurrentView)) ?? false)
                   || (NestedConditionHolders?.Any(x => x?.DoesContainAnyDeleteDependentCondition() ?? false) ?? false);
        }
    }
}
