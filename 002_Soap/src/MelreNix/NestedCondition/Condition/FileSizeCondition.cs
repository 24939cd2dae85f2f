/*
 * Specializes the double condition for file sizes. It offers size operators, stamps a fixed unit
 * id when finalizing, and accepts the typed StringValue either as a plain positive number or as a
 * number with a kb, mb, gb or tb suffix. ValidateCondition stores a parsed suffix form in the
 * public values field as a side effect. Evaluate matches DoubleCondition's.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using MelreNix.Model.NestedCondition.Comparison;

namespace MelreNix.NestedCondition.Condition
{
    [Serializable]
    public class FileSizeCondition : DoubleCondition
    {
        #region Fields

        /// <summary>
        /// Last number and lowercase unit parsed from StringValue by ValidateCondition; it is set
        /// to null after a plain-number parse succeeds.
        /// </summary>
        [NonSerialized]
        [JsonIgnore]
        public Tuple<double, string> values;

        #endregion        

        #region Properties

        #endregion

        #region Constructors

        public FileSizeCondition()
        {
        }

        #endregion

        #region Other Methods...

        public override void LoadCondition(Soap.NestedCondition.DesignTimeContext designTimeContext)
        {
            base.LoadCondition(designTimeContext);

            // An unset operator takes the first size operator.
            if (this.Operator == ComparisonOperatorType.None)
                this.Operator = Soap.NestedCondition.Model.Comparison.ComparisonSets.SizeComparisonOperators.FirstOrDefault();

            this.ComparisonOperators = Soap.NestedCondition.Model.Comparison.ComparisonSets.SizeComparisonOperators;
        }

        public override void FinalizeCondition()
        {
            // The fixed unit id is stored on every finalize, before the base finalization runs.
            var unitTypeId = "guardian.unit.unit:MegaBytes";
            this.UnitTypeId = unitTypeId;

            base.FinalizeCondition();
        }

        [Soap.CustomEqualityComparison.Attributes.ComparerIgnore]
        public override bool ValidateCondition()
        {
            if (string.IsNullOrEmpty(this.StringValue))
                return false;

            double? doubleValue = null;
            try
            {
                doubleValue = Convert.ToDouble(this.StringValue);
                this.values = null;
            }
            catch
            {
            }

            // Zero or negative plain numbers fail here and then fail the pattern too, since it
            // requires a unit. For example, "0" is invalid, while "1.5 GB" is valid and sets
            // values to (1.5, "gb").
            if (doubleValue != null && (doubleValue > 0))
                return true;

            values = this.ParseValidateFileSizeUsingRegularExpression2(this.StringValue);
            if (values != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public Tuple<double, string> ParseValidateFileSizeUsingRegularExpression2(string input)
        {
            Tuple<double, string> result = null;

            if (!string.IsNullOrWhiteSpace(input))
            {
                // Anchored pattern, ignoring case: digits with an optional decimal part, optional
                // whitespace, then a unit. Group 1 holds the number and group 3 the unit.
                Regex regex = new Regex(@"^(\d+(\.\d+)?)\s*(kb|mb|gb|tb)$", RegexOptions.IgnoreCase);

                Match match = regex.Match(input);
                if (match.Success)
                {
                    double sizeValue = double.Parse(match.Groups[1].Value);
                    string sizeUnits = match.Groups[3].Value.ToLower();

                    result = new Tuple<double, string>(sizeValue, sizeUnits);
                }
            }

            return result;
        }

        /// <summary>
        /// Formats with the current culture, so 12.5 gives "12.5 MB" under a culture that uses a
        /// dot for decimals.
        /// </summary>
        public string FormatStringInMB(double sizeInMB)
        {
            return $"{sizeInMB} MB";
        }

        public override bool Evaluate(Soap.NestedCondition.Evaluation.ConditionEvaluationContext context, Soap.NestedCondition.FeatureConditionSet featureConditionSet)
        {
            if (context == null || featureConditionSet == null)
                return false;

            return Soap.NestedCondition.Evaluation.ConditionEvaluationHelper.Evaluate_DoubleComparison(
                                 featureConditionSet
                                        .ConditionConfigList[MasterConditionTypeEnum]
                                        .ValueProvider
                                        .GetDouble(context),
                                 this.Operator,
                                 this.Value);
        }

        #endregion
    }
}
