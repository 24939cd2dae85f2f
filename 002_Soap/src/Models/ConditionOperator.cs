/*
 * Comparison operators for conditions; every member except None carries a Description for display
 * text.
 */
using System.ComponentModel;

namespace Soap.Models;

public enum ConditionOperator
{
    None,
    /// <summary>
    /// This enum member named Equals hides the inherited Equals methods in lookups through the
    /// type, so ConditionOperator.Equals means this value.
    /// </summary>
    [Description("Equals")]
    Equals,
    [Description("Does not equal")]
    DoesNotEqual,
    [Description("Is greater than")]
    IsGreaterThan,
    [Description("Is greater than or equal to")]
    IsGreaterThanOrEqualTo,
    [Description("Is less than")]
    IsLessThan,
    [Description("Is less than or equal to")]
    IsLessThanOrEqualTo,
    [Description("Contains")]
    Contains,
    [Description("Does not contains")]
    DoesNotContain,
    [Description("Begins with")]
    BeginsWith,
    [Description("Does not begin with")]
    DoesNotBeginWith,
    [Description("Ends with")]
    EndsWith,
    [Description("Does not end with")]
    DoesNotEndWith,
    [Description("Has a value")]
    HasAValue,
    [Description("Has no value")]
    HasNoValue
}
