/*
 * Holds one string condition, a stored compare option number and a comparison text, and tests
 * input strings against it. CompareOption and Value are aliases over the serialized CompOpt and
 * Val. CompareOptionsEnum casts that number to ConditionType for the static EvaluateRule, which
 * picks the test by switching on the condition.
 */
using Newtonsoft.Json;
using Soap.Mapping;
using Soap.Utils;
using System;

namespace Soap.Models
{
    [Serializable]
    public class StringRule
    {
        #region Properties

        [JsonProperty(PropertyName = "CompOpt")]
        public int? CompOpt { get; set; }

        public ConditionType CompareOptionsEnum
        {
            get
            {
                // Requires CompOpt to hold a value, because null throws InvalidOperationException.
                return (ConditionType) CompareOption.Value;
            }
            set
            {
                CompareOption = (int)value;
            }
        }

        public int? CompareOption
        {
            get { return CompOpt; }
            set { CompOpt = value; }
        }


        [JsonProperty(PropertyName = "Val")]
        public string Val { get; set; }

        public string Value
        {
            get { return Val; }
            set { Val = value; }
        }

        #endregion

        public StringRule() { }

        public StringRule(int? compOpt = null, string val = null)
        {
            CompOpt = compOpt;
            Val = val;
        }

        /// <summary>
        /// Starts with compare option 1 and a null Val, so IsInValidState stays false until a value
        /// is set.
        /// </summary>
        internal static StringRule CreateRule()
        {
            return new StringRule()
            {
                CompareOption = 1
            };
        }

        public bool IsInValidState => !string.IsNullOrEmpty(Value);

        /// <summary>
        /// Inherits the CompareOptionsEnum precondition: a rule with a null CompOpt throws before
        /// any comparison.
        /// </summary>
        public bool EvaluateRule(string inputValue)
        {
            return EvaluateRule(CompareOptionsEnum, Value, inputValue);
        }

        public static bool EvaluateRule(ConditionType ruleConditionType, string ruleValue, string inputValue)
        {
            switch (ruleConditionType)
            {
                case ConditionType.BeginsWith:
                    return StringUtils.StringStartsWith(inputValue, ruleValue, true);

                case ConditionType.DoesNotBeginWith:
                    return !StringUtils.StringStartsWith(inputValue, ruleValue, true);

                case ConditionType.EndsWith:
                    return StringUtils.StringEndsWith(inputValue, ruleValue, true);

                case ConditionType.DoesNotEndWith:
                    return !StringUtils.StringEndsWith(inputValue, ruleValue, true);

                case ConditionType.Contains:

                    // Case-insensitive ordinal search: input "Abc" with rule "B" finds index 1 and
                    // returns true. An empty rule text gives index 0, so Contains is true and
                    // DoesNotContain false. A null input or rule value throws here.
                    return inputValue.IndexOf(ruleValue, StringComparison.OrdinalIgnoreCase) != -1;

                case ConditionType.DoesNotContain:
                    return inputValue.IndexOf(ruleValue, StringComparison.OrdinalIgnoreCase) == -1;

                // None ignores both strings and matches everything. Enum values not listed fall to
                // default and match nothing.
                case ConditionType.None:
                    return true;
                case ConditionType.String_IsBlank:

                    // The blank checks look only at the input and ignore the rule text.
                    return StringUtils.StringIsBlank(inputValue);


                case ConditionType.String_IsNotBlank:
                    return StringUtils.StringIsNotBlank(inputValue);


                default:
                    return false;
            }
        }
    }
}
