using MelreNix.Model.NestedCondition.Comparison;

namespace Soap.NestedCondition.Evaluation
{
    public partial class ConditionEvaluationHelper
    {
        /// <summary>
        /// Numeric operators as for int and long, and the size operators of the file size
        /// condition; any other operator gives false.
        /// </summary>
        internal static bool Evaluate_DoubleComparison(double lhs, ComparisonOperatorType @operator, double rhs)
        {
            switch (@operator)
            {
                case ComparisonOperatorType.Numeric_Equal:
                    return lhs == rhs;
                case ComparisonOperatorType.Numeric_NotEqual:
                    return lhs != rhs;
                case ComparisonOperatorType.Numeric_LessThan:
                case ComparisonOperatorType.Size_LessThan:
                    return lhs < rhs;
                case ComparisonOperatorType.Numeric_LessThanOrEqual:
                    return lhs <= rhs;
                case ComparisonOperatorType.Numeric_GreaterThan:
                case ComparisonOperatorType.Size_GreaterThan:
                    return lhs > rhs;
                case ComparisonOperatorType.Numeric_GreaterThanOrEqual:
                    return lhs >= rhs;
                default:
                    return false;
            }
        }
    }
}
