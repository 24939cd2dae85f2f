/*
 * Groups comparison operator values into fixed lists, one for each kind of value being compared:
 * partial-match text, text with blank checks, whole-text equality, numbers, yes/no, categories,
 * disciplines, view types, sizes and is/is-not. Each list is built once by a static initializer
 * and exposed through a property with a private setter. Callers cannot replace a list, but they
 * all share the same List instance, so an Add or Remove on one is seen by every later reader.
 * Nothing here evaluates an operator; the lists only record which operators belong together, in
 * the order written.
 */
using System.Collections.Generic;

namespace Soap.NestedCondition.Model.Comparison
{
    public static class ComparisonSets
    {
        /// <summary>
        /// Six partial-match text operators, each positive form followed by its negation. Equality
        /// and blank tests are not here; they live in the full-text and with-blank lists.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> StringComparisonOperators { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_Contains,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_DoesNotContain,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_BeginsWith,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_DoesNotBeginWith,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_EndsWith,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_DoesNotEndWith
        };

        /// <summary>
        /// Repeats the six operators of StringComparisonOperators in the same order, then appends
        /// String_IsBlank and String_IsNotBlank, for eight in all. It is a separate List, so
        /// editing one of the two does not change the other.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> StringComparisonWithBlankOperators { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_Contains,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_DoesNotContain,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_BeginsWith,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_DoesNotBeginWith,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_EndsWith,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_DoesNotEndWith,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_IsBlank,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_IsNotBlank
        };

        /// <summary>
        /// Holds only whole-text String_Equal and String_NotEqual; neither appears in the two
        /// partial-match lists above.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> StringComparisonOperators_FullText { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_Equal,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.String_NotEqual
        };

        /// <summary>
        /// Holds all six Numeric_ relations: equal, not equal, and both strict and inclusive
        /// greater and less than.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> IntegerComparisonOperators { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Numeric_Equal,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Numeric_NotEqual,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Numeric_GreaterThan,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Numeric_GreaterThanOrEqual,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Numeric_LessThan,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Numeric_LessThanOrEqual
        };

        /// <summary>
        /// Besides Bool_Equal and Bool_NotEqual, it also carries Parameter_HasValue and
        /// Parameter_HasNoValue, so this set offers four operators, not two.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> YesNoComparisonOperators { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Bool_Equal,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Bool_NotEqual,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Parameter_HasValue,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Parameter_HasNoValue
        };

        /// <summary>
        /// The Category, Discipline and ViewType lists hold the same two members in the same order,
        /// Category_AnyExcept then Category_AnySelected. Each is its own List instance, so an edit
        /// to one is not seen through the others.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> CategoryComparisonOperators { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Category_AnyExcept,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Category_AnySelected
        };

        /// <summary>
        /// Reuses the Category_ operators; no discipline-specific operator is listed.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> DisciplineComparisonOperators { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Category_AnyExcept,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Category_AnySelected
        };

        /// <summary>
        /// Reuses the same Category_ pair as its own separate instance.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> ViewTypeComparisonOperators { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Category_AnyExcept,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Category_AnySelected
        };

        /// <summary>
        /// Has only the strict forms, Size_GreaterThan and Size_LessThan; the set has no equal or
        /// inclusive size operator.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> SizeComparisonOperators { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Size_GreaterThan,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Size_LessThan
        };

        /// <summary>
        /// The Common_Is and Common_IsNot pair, which this class does not tie to any one kind of
        /// value.
        /// </summary>
        public static List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType> IsAndIsNotComparisonOperators { get; private set; } = new List<MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType>() {
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Common_Is,
            MelreNix.Model.NestedCondition.Comparison.ComparisonOperatorType.Common_IsNot
        };
    }
}
