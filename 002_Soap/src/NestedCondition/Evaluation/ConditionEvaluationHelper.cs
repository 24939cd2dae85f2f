/*
 * Evaluates condition rules and reports pass or fail. The two set strategies combine single
 * conditions with nested condition holders by OR or AND logic. The typed helpers compare ints,
 * longs, booleans and strings according to a ComparisonOperatorType. For Revit parameters,
 * EvaluateViewParameter and EvaluateParameter find the parameter by id, falling back to its
 * definition name, and hand it to IsConditionPassedForParameter. That method reads the value
 * according to the parameter's storage type and dispatches to the matching typed helper. A second
 * pass then sets the result for the has-value and has-no-value operators.
 */
using Soap.Extensions;
using Soap.Models;
using Soap.Models.Enums;
using Soap.WorksetManager.Helpers;
using MelreNix.Model.NestedCondition.Comparison;
using MelreNix.NestedCondition.Condition;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.NestedCondition.Evaluation
{
    public partial class ConditionEvaluationHelper
    {
        /// <summary>
        /// Returns true when both collections are null or empty, so an empty set passes. Otherwise
        /// the plain conditions are tried first, and the nested sets are tried only if no plain
        /// condition passed. Any stops at the first true, so later conditions are never evaluated.
        /// Example: no conditions and one nested set that fails gives false.
        /// </summary>
        public static bool EvaluateSet_ORStrategy(
          IEnumerable<SingleConditionBase> conditions,
          IEnumerable<NestedConditionHolder> conditionSets,
          ConditionEvaluationContext conditionEvaluationContext,
          FeatureConditionSet featureConditionSet)
        {
            // The early exit needs both sides to be empty; if only one side is empty, the null and
            // Any guards below skip that side.
            if (conditions == null || !conditions.Any())
            {
                if (conditionSets == null || !conditionSets.Any())
                    return true;
            }
            bool anyPassed = false;
            if (conditions != null && conditions.Any())
                anyPassed = conditions.Any(x => x.Evaluate(conditionEvaluationContext, featureConditionSet));
            if (!anyPassed)
            {
                if (conditionSets != null && conditionSets.Any())
                    anyPassed = conditionSets.Any(x => x.Evaluate(conditionEvaluationContext, featureConditionSet));
            }
            return anyPassed;
        }

        /// <summary>
        /// Returns true when both collections are null or empty. Otherwise it looks for the first
        /// failing plain condition, then the first failing nested set, and passes only if neither
        /// fails. Example: two passing conditions and one failing nested set make anyFailed true,
        /// so the result is false. Evaluation stops at the first failure.
        /// </summary>
        public static bool EvaluateSet_ANDStrategy(
          IEnumerable<SingleConditionBase> conditions,
          IEnumerable<NestedConditionHolder> conditionSets,
          ConditionEvaluationContext conditionEvaluationContext,
          FeatureConditionSet featureConditionSet)
        {
            if (conditions == null || !conditions.Any())
            {
                if (conditionSets == null || !conditionSets.Any())
                    return true;
            }
            bool anyFailed = false;
            if (conditions != null && conditions.Any())
                anyFailed = conditions.Any(x => !x.Evaluate(conditionEvaluationContext, featureConditionSet));
            // The nested sets are evaluated only if every plain condition passed.
            if (!anyFailed)
            {
                if (conditionSets != null && conditionSets.Any())
                    anyFailed = conditionSets.Any(x => !x.Evaluate(conditionEvaluationContext, featureConditionSet));
            }
            return !anyFailed;
        }

        /// <summary>
        /// Maps each numeric operator to the matching int relation, with lhs on the left. Example:
        /// lhs 3, Numeric_LessThan, rhs 5 gives true. Any non-numeric operator reaches default and
        /// yields false.
        /// </summary>
        internal static bool Evaluate_IntComparison(int lhs, ComparisonOperatorType @operator, int rhs)
        {
            switch (@operator)
            {
                case ComparisonOperatorType.Numeric_Equal:
                    return lhs == rhs;
                case ComparisonOperatorType.Numeric_NotEqual:
                    return lhs != rhs;
                case ComparisonOperatorType.Numeric_LessThan:
                    return lhs < rhs;
                case ComparisonOperatorType.Numeric_LessThanOrEqual:
                    return lhs <= rhs;
                case ComparisonOperatorType.Numeric_GreaterThan:
                    return lhs > rhs;
                case ComparisonOperatorType.Numeric_GreaterThanOrEqual:
                    return lhs >= rhs;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same mapping as Evaluate_IntComparison, over longs, so large rule values are compared
        /// without narrowing.
        /// </summary>
        internal static bool Evaluate_LongComparison(long lhs, ComparisonOperatorType @operator, long rhs)
        {
            switch (@operator)
            {
                case ComparisonOperatorType.Numeric_Equal:
                    return lhs == rhs;
                case ComparisonOperatorType.Numeric_NotEqual:
                    return lhs != rhs;
                case ComparisonOperatorType.Numeric_LessThan:
                    return lhs < rhs;
                case ComparisonOperatorType.Numeric_LessThanOrEqual:
                    return lhs <= rhs;
                case ComparisonOperatorType.Numeric_GreaterThan:
                    return lhs > rhs;
                case ComparisonOperatorType.Numeric_GreaterThanOrEqual:
                    return lhs >= rhs;
                default:
                    return false;
            }
        }

        /// <summary>
        /// rhv is optional because the has-value operators do not use it.
        /// </summary>
        internal static bool Evaluate_BooleanComparison(
          bool lhs,
          ComparisonOperatorType @operator,
          bool? rhv = null)
        {
            switch (@operator)
            {
                case ComparisonOperatorType.Bool_Equal:
                    // Equal requires rhv to have a value. With rhv null, GetValueOrDefault gives
                    // false and HasValue is false, so the result is false even when lhs is false.
                    // The non-short-circuit & evaluates both operands.
                    return lhs == rhv.GetValueOrDefault() & rhv.HasValue;
                case ComparisonOperatorType.Bool_NotEqual:
                    // NotEqual passes when rhv is null or when lhs differs from it. Example: lhs
                    // true with rhv false gives true, and lhs true with rhv null also gives true.
                    return lhs != rhv.GetValueOrDefault() | !rhv.HasValue;
                // The has-value operators ignore rhv and return lhs as passed in.
                // IsConditionPassedForParameter passes parameter.HasValue as lhs for these
                // operators.
                case ComparisonOperatorType.Parameter_HasValue:
                    return lhs;
                case ComparisonOperatorType.Parameter_HasNoValue:
                    return lhs;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each negated operator is the logical NOT of its positive helper. A null lhs makes
        /// StartsWith, EndsWith and Contains false, so the matching Does-Not operators pass for a
        /// null lhs. IsBlank and IsNotBlank look only at lhs.
        /// </summary>
        internal static bool Evaluate_StringComparison(
          string lhs,
          ComparisonOperatorType @operator,
          string rhs,
          bool caseSensitive)
        {
            switch (@operator)
            {
                case ComparisonOperatorType.String_BeginsWith:
                    return ConditionEvaluationHelper.StringComparison_StartsWith(lhs, rhs, caseSensitive);
                case ComparisonOperatorType.String_DoesNotBeginWith:
                    return !ConditionEvaluationHelper.StringComparison_StartsWith(lhs, rhs, caseSensitive);
                case ComparisonOperatorType.String_EndsWith:
                    return ConditionEvaluationHelper.StringComparison_EndsWith(lhs, rhs, caseSensitive);
                case ComparisonOperatorType.String_DoesNotEndWith:
                    return !ConditionEvaluationHelper.StringComparison_EndsWith(lhs, rhs, caseSensitive);
                case ComparisonOperatorType.String_Contains:
                    return ConditionEvaluationHelper.StringComparison_Contains(lhs, rhs, caseSensitive);
                case ComparisonOperatorType.String_DoesNotContain:
                    return !ConditionEvaluationHelper.StringComparison_Contains(lhs, rhs, caseSensitive);
                case ComparisonOperatorType.String_Equal:
                    return ConditionEvaluationHelper.StringComparison_Equals(lhs, rhs, caseSensitive);
                case ComparisonOperatorType.String_NotEqual:
                    return !ConditionEvaluationHelper.StringComparison_Equals(lhs, rhs, caseSensitive);
                case ComparisonOperatorType.String_IsBlank:
                    return ConditionEvaluationHelper.StringComparison_IsBlank(lhs, caseSensitive);
                case ComparisonOperatorType.String_IsNotBlank:
                    return ConditionEvaluationHelper.StringComparison_IsNotBlank(lhs, caseSensitive);
                default:
                    return false;
            }
        }

        /// <summary>
        /// A null operator defaults to Common_Is. Is passes when SingleStringCondition.Evaluate
        /// with String_Equal returns true for any entry of rhs. IsNot is the negation of that test.
        /// A null or empty rhs therefore gives false for Is and true for IsNot.
        /// </summary>
        internal static bool Evaluate_IsAndIsNotComparison(
          string lhs,
          ComparisonOperatorType? @operator,
          List<string> rhs,
          bool caseSensitive)
        {
            if (!@operator.HasValue)
                @operator = new ComparisonOperatorType?(ComparisonOperatorType.Common_Is);
            if (@operator.HasValue)
            {
                switch (@operator.GetValueOrDefault())
                {
                    case ComparisonOperatorType.Common_Is:
                        if (rhs == null)
                            return false;
                        return rhs.Any(x => SingleStringCondition.Evaluate(lhs, ComparisonOperatorType.String_Equal, x, caseSensitive));
                    case ComparisonOperatorType.Common_IsNot:
                        return !(rhs != null ? rhs.Any(x => SingleStringCondition.Evaluate(lhs, ComparisonOperatorType.String_Equal, x, caseSensitive)) : false);
                }
            }
            // Reached for every operator other than Common_Is and Common_IsNot.
            return false;
        }

        /// <summary>
        /// Case-sensitive matching follows the current culture's rules; otherwise the culture's
        /// case-insensitive rules apply. A null lhs yields false through the null-conditional call
        /// and the comparison with true.
        /// </summary>
        public static bool StringComparison_StartsWith(
          string lhs,
          string rhs,
          bool caseSensitive)
        {
            StringComparison comparisonType = caseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            return lhs?.StartsWith(rhs, comparisonType) == true;
        }

        public static bool StringComparison_EndsWith(
          string lhs,
          string rhs,
          bool caseSensitive)
        {
            StringComparison comparisonType = caseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            return lhs?.EndsWith(rhs, comparisonType) == true;
        }

        public static bool StringComparison_Contains(
          string lhs,
          string rhs,
          bool caseSensitive)
        {
            StringComparison comparisonType = caseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            // A null lhs maps to -1, so it counts as not containing rhs.
            return (lhs != null ? lhs.IndexOf(rhs, comparisonType) : -1) != -1;
        }

        /// <summary>
        /// string.Equals treats two nulls as equal and a null against a non-null as unequal, so a
        /// null lhs passes String_Equal only when rhs is also null.
        /// </summary>
        public static bool StringComparison_Equals(string lhs, string rhs, bool caseSensitive)
        {
            StringComparison comparisonType = caseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            return string.Equals(lhs, rhs, comparisonType);
        }

        /// <summary>
        /// Blank means null or empty. A whitespace-only string is not blank.
        /// </summary>
        public static bool StringComparison_IsBlank(string lhs, bool caseSensitive)
        {
            return string.IsNullOrEmpty(lhs);
        }

        public static bool StringComparison_IsNotBlank(string lhs, bool caseSensitive)
        {
            return !string.IsNullOrEmpty(lhs);
        }

        /// <summary>
        /// Looks up the parameter by comparing GetIdValue with ParameterId, then falls back to an
        /// ordinal match on the definition name; in each search the first match wins. Returns false
        /// when the set or the condition is null, or when no parameter matches.
        /// </summary>
        public static bool EvaluateViewParameter(
          Autodesk.Revit.DB.ParameterSet parameterSet,
          MelreNix.NestedCondition.Condition.ParameterCondition paramCondition)
        {
            bool passed = false;
            if (parameterSet != null && paramCondition != null)
            {
                Autodesk.Revit.DB.Parameter parameter = parameterSet != null ? parameterSet.OfType<Autodesk.Revit.DB.Parameter>().Where<Autodesk.Revit.DB.Parameter>(x => x != null && x.Id.GetIdValue() == paramCondition.ParameterId).FirstOrDefault() : null;
                if (parameter == null)
                    parameter = parameterSet != null ? parameterSet.OfType<Autodesk.Revit.DB.Parameter>().Where<Autodesk.Revit.DB.Parameter>(x => string.Equals(x?.Definition.Name, paramCondition.ParameterName)).FirstOrDefault() : null;
                if (parameter != null)
                    passed = ConditionEvaluationHelper.IsConditionPassedForParameter(parameter, paramCondition);
            }
            return passed;
        }

        /// <summary>
        /// Uses the same id-then-name lookup over GetAllParametersForElement. A null source leaves
        /// parameter null, so the result stays false.
        /// </summary>
        public static bool EvaluateParameter(
          Autodesk.Revit.DB.Element element,
          MelreNix.NestedCondition.Condition.ParameterCondition paramCondition)
        {
            bool passed = false;
            if (element != null && paramCondition != null)
            {
                IEnumerable<Autodesk.Revit.DB.Parameter> source = element.GetAllParametersForElement();
                Autodesk.Revit.DB.Parameter parameter = null;
                if (source != null)
                    parameter = source.Where<Autodesk.Revit.DB.Parameter>(x => x != null && x.Id.GetIdValue() == paramCondition.ParameterId).FirstOrDefault<Autodesk.Revit.DB.Parameter>();
                if (parameter == null)
                    parameter = source?.Where<Autodesk.Revit.DB.Parameter>(x => string.Equals(x?.Definition.Name, paramCondition.ParameterName)).FirstOrDefault<Autodesk.Revit.DB.Parameter>();
                if (parameter != null)
                    passed = ConditionEvaluationHelper.IsConditionPassedForParameter(parameter, paramCondition);
            }
            return passed;
        }

        /// <summary>
        /// Reads the parameter's value according to its StorageType and compares it with the rule,
        /// starting from false. A second switch then sets the result for Parameter_HasValue and
        /// Parameter_HasNoValue, replacing whatever the first switch produced for those two
        /// operators. All other operators keep the first switch's result.
        /// </summary>
        private static bool IsConditionPassedForParameter(
          Autodesk.Revit.DB.Parameter parameter,
          MelreNix.NestedCondition.Condition.ParameterCondition paramConditionRule)
        {
            bool conditionPassedForParameter = false;
            if (parameter != null)
            {
                object parameterValue = null;
                // The rule's Operator is cast directly to ComparisonOperatorType.
                ComparisonOperatorType comparisonOperatorType = (ComparisonOperatorType)paramConditionRule.Operator;
                switch (parameter.StorageType)
                {
                    // Integer storage covers both yes/no parameters and plain integers. The rule
                    // parameter's declared storage type decides which path is taken.
                    case Autodesk.Revit.DB.StorageType.Integer:
                        parameterValue = parameter.AsInteger();
                        if (paramConditionRule.Parameter.ParameterStorageTypeEnum == ParameterStorageType.Boolean)
                        {
                            if (parameterValue != null)
                            {
                                bool? ruleHasBooleanValue;
                                if (paramConditionRule == null)
                                {
                                    ruleHasBooleanValue = new bool?();
                                }
                                else
                                {
                                    var ruleParameter = paramConditionRule.Parameter;
                                    if (ruleParameter == null)
                                    {
                                        ruleHasBooleanValue = new bool?();
                                    }
                                    else
                                    {
                                        bool? booleanValue = ruleParameter.BooleanValue;
                                        ruleHasBooleanValue = new bool?(booleanValue.HasValue);
                                    }
                                }
                                // When the rule carries a BooleanValue, the integer is converted
                                // with Convert.ToBoolean, where nonzero means true, and then
                                // compared. The break leaves the switch case, skipping the
                                // has-value check below.
                                if (ruleHasBooleanValue.GetValueOrDefault())
                                {
                                    conditionPassedForParameter = ConditionEvaluationHelper.Evaluate_BooleanComparison(Convert.ToBoolean(parameterValue), comparisonOperatorType, paramConditionRule.Parameter.BooleanValue);
                                    break;
                                }
                            }
                            // Without a BooleanValue, only the has-value operators are evaluated
                            // here; any other operator leaves the result false.
                            if (comparisonOperatorType == ComparisonOperatorType.Parameter_HasValue || comparisonOperatorType == ComparisonOperatorType.Parameter_HasNoValue)
                                conditionPassedForParameter = ConditionEvaluationHelper.Evaluate_BooleanComparison(parameter.HasValue, comparisonOperatorType);
                        }
                        else
                        {
                            if (parameterValue != null)
                            {
                                bool? ruleHasLongValue;
                                if (paramConditionRule == null)
                                {
                                    ruleHasLongValue = new bool?();
                                }
                                else
                                {
                                    var ruleParameter = paramConditionRule.Parameter;
                                    if (ruleParameter == null)
                                    {
                                        ruleHasLongValue = new bool?();
                                    }
                                    else
                                    {
                                        long? longValue = ruleParameter.LongValue;
                                        ruleHasLongValue = new bool?(longValue.HasValue);
                                    }
                                }
                                // When the rule has a LongValue, both sides are cast to int and
                                // compared. Example: an integer value of 7 against a LongValue of
                                // 5 under Numeric_GreaterThan gives true.
                                if (ruleHasLongValue.GetValueOrDefault())
                                {
                                    conditionPassedForParameter = ConditionEvaluationHelper.Evaluate_IntComparison((int)parameterValue, comparisonOperatorType, (int)paramConditionRule.Parameter.LongValue.Value);
                                    break;
                                }
                            }
                            // Without a LongValue, a non-empty ValueAsString on the rule leads to
                            // a string comparison on the parameter's display text. Both sides are
                            // lower-cased, so "12 mm" against "12 MM" under String_Equal passes.
                            if (parameterValue != null && !string.IsNullOrEmpty(paramConditionRule?.Parameter?.ValueAsString))
                            {
                                parameterValue = parameter.AsValueString()?.ToLower();
                                if (parameterValue != null)
                                {
                                    string lower = Convert.ToString(paramConditionRule.Parameter.ValueAsString).ToLower();
                                    conditionPassedForParameter = ConditionEvaluationHelper.Evaluate_StringComparison(parameterValue.ToString(), comparisonOperatorType, lower, false);
                                }
                            }
                        }
                        break;
                    case Autodesk.Revit.DB.StorageType.Double:
                        {
                            // The comparison runs only when the display string is non-empty.
                            // AsDouble returns Revit's internal units, and that is the scale the
                            // rule's DoubleValue is compared against.
                            string s = parameter.AsValueString();
                            if (!string.IsNullOrEmpty(s))
                            {
                                s.Split(' ');
                                parameterValue = parameter.AsDouble();
                                // The comparison runs only when the rule has a DoubleValue.
                                double? ruleDoubleValue = paramConditionRule.Parameter.DoubleValue;
                                if (parameterValue != null && ruleDoubleValue.HasValue)
                                {
                                    // Both sides are rounded to five decimals before comparing, so
                                    // 0.1000004 and 0.1 both become 0.1 and compare equal.
                                    double lhs = Math.Round((double)parameterValue, 5);
                                    double rhs = Math.Round(ruleDoubleValue.Value, 5);
                                    conditionPassedForParameter = ConditionEvaluationHelper.Evaluate_DoubleComparison(lhs, comparisonOperatorType, rhs);
                                }
                                break;
                            }
                            break;
                        }
                    case Autodesk.Revit.DB.StorageType.String:
                    case Autodesk.Revit.DB.StorageType.ElementId:
                        // ElementId parameters compare by their display text and String parameters
                        // by their raw string. Both sides are lower-cased, so the comparison is
                        // effectively case-insensitive. A null value leaves the result false.
                        parameterValue = parameter.StorageType != Autodesk.Revit.DB.StorageType.String ? parameter.AsValueString()?.ToLower() : parameter.AsString()?.ToLower();
                        if (parameterValue != null)
                        {
                            string lower = Convert.ToString(paramConditionRule.ParameterValue).ToLower();
                            conditionPassedForParameter = ConditionEvaluationHelper.Evaluate_StringComparison(parameterValue.ToString(), comparisonOperatorType, lower, false);
                            break;
                        }
                        break;
                }
                // Sets the result for the has-value operators only; every other operator keeps the
                // result from the first switch.
                switch (parameter.StorageType)
                {
                    case Autodesk.Revit.DB.StorageType.Integer:
                    case Autodesk.Revit.DB.StorageType.Double:
                        if (comparisonOperatorType == ComparisonOperatorType.Parameter_HasValue)
                        {
                            conditionPassedForParameter = parameter.HasValue;
                            break;
                        }
                        if (comparisonOperatorType != ComparisonOperatorType.Parameter_HasNoValue)
                            break;
                        conditionPassedForParameter = !parameter.HasValue;
                        break;
                    // For String storage, having a value means a non-null, non-empty AsString
                    // rather than Revit's HasValue flag, so an empty text parameter counts as
                    // having no value.
                    case Autodesk.Revit.DB.StorageType.String:
                        if (comparisonOperatorType == ComparisonOperatorType.Parameter_HasValue)
                        {
                            conditionPassedForParameter = !string.IsNullOrEmpty(parameter.AsString());
                            break;
                        }
                        if (comparisonOperatorType != ComparisonOperatorType.Parameter_HasNoValue)
                            break;
                        conditionPassedForParameter = string.IsNullOrEmpty(parameter.AsString());
                        break;
                    // ElementId and every other storage type not listed above use Revit's HasValue
                    // flag.
                    default:
                        if (comparisonOperatorType == ComparisonOperatorType.Parameter_HasValue)
                        {
                            conditionPassedForParameter = parameter.HasValue;
                            break;
                        }
                        if (comparisonOperatorType != ComparisonOperatorType.Parameter_HasNoValue)
                            break;
                        conditionPassedForParameter = !parameter.HasValue;
                        break;
                }
            }
            return conditionPassedForParameter;
        }
    }
}
