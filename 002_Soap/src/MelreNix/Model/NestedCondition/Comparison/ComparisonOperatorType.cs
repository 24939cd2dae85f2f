namespace MelreNix.Model.NestedCondition.Comparison
{
    /// <summary>
    /// Operator of a single condition. None and Unknown both stand for "not chosen yet"; the
    /// conditions replace either with the first operator of their set when loaded.
    /// </summary>
    public enum ComparisonOperatorType
    {
        None = 0,
        Unknown = None,

        String_Contains = 1,
        String_DoesNotContain = 2,
        String_BeginsWith = 3,
        String_DoesNotBeginWith = 4,
        String_EndsWith = 5,
        String_DoesNotEndWith = 6,
        String_Equal = 7,
        String_NotEqual = 8,
        String_IsBlank = 9,
        String_IsNotBlank = 10,

        Numeric_Equal = 20,
        Numeric_NotEqual = 21,
        Numeric_GreaterThan = 22,
        Numeric_GreaterThanOrEqual = 23,
        Numeric_LessThan = 24,
        Numeric_LessThanOrEqual = 25,

        Bool_Equal = 30,
        Bool_NotEqual = 31,
        Parameter_HasValue = 32,
        Parameter_HasNoValue = 33,

        Category_AnyExcept = 40,
        Category_AnySelected = 41,

        Size_GreaterThan = 50,
        Size_LessThan = 51,

        Common_Is = 60,
        Common_IsNot = 61
    }

    /// <summary>
    /// How a NestedConditionHolder joins its conditions and sets. AND_ and OR_ are the names the
    /// default settings use for the same two values.
    /// </summary>
    public enum LogicalOperatorType
    {
        AND = 1,
        OR = 2,
        AND_ = AND,
        OR_ = OR
    }
}
