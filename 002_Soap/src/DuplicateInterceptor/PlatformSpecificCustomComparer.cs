/*
 * Holds the Revit-specific exceptions used by the generic equality comparer. These cover
 * categories, view filters, railing patterns, fill-pattern grids and a few CompoundStructure
 * members to ignore. Each entry point takes the shared CustomEqualityComparer and the current
 * recursion level, and calls back into it for nested values. The CheckXForSpecialCase methods
 * return null when no special case applies, which leaves the decision open.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Soap.Extensions;
using Soap.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Soap.DuplicateInterceptor
{
    /// <summary>
    /// Entry point for platform specific special cases to be compared
    /// </summary>
    public class PlatformSpecificCustomComparer
    {
        /// <summary>
        /// Nulls are settled first: two nulls are equal and one null is unequal. After that the
        /// exact runtime type picks a branch. Filter branches return their own verdict. The
        /// Category and railing branches only return early on a mismatch and otherwise fall through
        /// to the final true. Any other type also yields true.
        /// </summary>
        public static bool AreObjectsEqualForSpecialCases<T>(T obj1, T obj2, int level, CustomEqualityComparer customEqualityComparer)
        {
            if (obj1 == null && obj2 == null)
                return true;
            if (obj1 == null || obj2 == null)
                return false;

            var type = obj1.GetType();

            // Categories
            if (type == typeof(Category))
            {
                // Line pattern and line weight are compared as method calls with a
                // GraphicsStyleType argument, once for Cut and once for Projection. The Cut call
                // is skipped when the parent category is Lines. A top-level category has a null
                // Parent, so the null-conditional chain yields null, which differs from OST_Lines,
                // and Cut is compared.
                var category = (obj1 as Category).Parent;

                MethodInfo mi1 = type.GetMethod("GetLinePatternId");
                if (mi1 != null)
                {
                    if (category?.Id?.GetIdValue() != (long)BuiltInCategory.OST_Lines)
                        if (!customEqualityComparer.AreMethodValuesEqual(mi1, obj1, obj2, level + 1, new object[] { GraphicsStyleType.Cut }))
                            return false;
                    if (!customEqualityComparer.AreMethodValuesEqual(mi1, obj1, obj2, level + 1, new object[] { GraphicsStyleType.Projection }))
                        return false;
                }
                MethodInfo mi2 = type.GetMethod("GetLineWeight");
                if (mi2 != null)
                {
                    if (category?.Id?.GetIdValue() != (long)BuiltInCategory.OST_Lines)
                        if (!customEqualityComparer.AreMethodValuesEqual(mi2, obj1, obj2, level + 1, new object[] { GraphicsStyleType.Cut }))
                            return false;
                    if (!customEqualityComparer.AreMethodValuesEqual(mi2, obj1, obj2, level + 1, new object[] { GraphicsStyleType.Projection }))
                        return false;
                }
            }
            // Filters
            else if (type.Is(typeof(ParameterFilterElement)))
            {
                var filter1 = obj1 as ParameterFilterElement;
                var filter2 = obj2 as ParameterFilterElement;
                return filter1 != null && filter2 != null && ViewFilterComparer.AreEqual(filter1, filter2);
            }
            else if (type.Is(typeof(ElementLogicalFilter)))
            {
                return ViewFilterComparer.AreLogicalFiltersSame(obj1 as ElementLogicalFilter, obj2 as ElementLogicalFilter);
            }
            else if (type.Is(typeof(ElementParameterFilter)))
            {
                return ViewFilterComparer.AreElementParametersSame(obj1 as ElementParameterFilter, obj2 as ElementParameterFilter);
            }
            // BalusterPattern
            if (type == typeof(BalusterPattern))
            {
                var bp1 = obj1 as BalusterPattern;
                var bp2 = obj2 as BalusterPattern;
                // Patterns with different baluster counts are unequal at once. Otherwise balusters
                // are compared pairwise by index at the same level. For example, counts 3 and 3
                // compare indices 0, 1 and 2.
                if (bp1.GetBalusterCount() == bp2.GetBalusterCount())
                {
                    for (int i = 0; i < bp1.GetBalusterCount(); i++)
                    {
                        var source = bp1.GetBaluster(i);
                        var target = bp2.GetBaluster(i);
                        if (!customEqualityComparer.AreComplexObjectsEqual(source, target, level))
                            return false;
                    }
                }
                else { return false; }
            }
            // NonContinuousRailStructure
            if (type == typeof(NonContinuousRailStructure))
            {
                var nc1 = obj1 as NonContinuousRailStructure;
                var nc2 = obj2 as NonContinuousRailStructure;
                if (nc1.GetNonContinuousRailCount() == nc2.GetNonContinuousRailCount())
                {
                    for (int i = 0; i < nc1.GetNonContinuousRailCount(); i++)
                    {
                        var source = nc1.GetNonContinuousRail(i);
                        var target = nc2.GetNonContinuousRail(i);
                        if (!customEqualityComparer.AreComplexObjectsEqual(source, target, level))
                            return false;
                    }
                }
                else { return false; }
            }
            // PostPattern
            if (type == typeof(PostPattern))
            {
                var pp1 = obj1 as PostPattern;
                var pp2 = obj2 as PostPattern;
                // Corner, end and start posts are compared in that order, and the first mismatch
                // returns false.
                if (!customEqualityComparer.AreComplexObjectsEqual(pp1.CornerPost, pp2.CornerPost, level))
                    return false;
                if (!customEqualityComparer.AreComplexObjectsEqual(pp1.EndPost, pp2.EndPost, level))
                    return false;
                if (!customEqualityComparer.AreComplexObjectsEqual(pp1.StartPost, pp2.StartPost, level))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Were the two values equal
        /// true/false/null (we were unable to compare)
        /// </summary>
        public static bool? CheckMethodValuesForSpecialCase(MethodInfo mi, object val1, object val2, int level, CustomEqualityComparer customEqualityComparer, object[] parameters = null)
        {
            bool? areEqual = null;

            // Fill Patterns
            if (mi.DeclaringType.Name == "FillPattern" && mi.Name.Equals("GetFillGrids"))
            {
                // Fill grids are compared in sequence, so the same grids in a different order
                // count as different. The match uses the declaring type's name string, not the
                // Type object.
                areEqual = customEqualityComparer.AreCollectionTheSame_MatchInSequence(val1 as IEnumerable, val2 as IEnumerable, level);
            }

            return areEqual;
        }

        /// <summary>
        /// Were the two values equal
        /// true/false/null (we were unable to compare)
        /// </summary>
        public static bool? CheckPropertyValuesForSpecialCase(PropertyInfo pi, object val1, object val2, int level, CustomEqualityComparer customEqualityComparer)
        {
            bool? areEqual = null;

            // Fill Patterns
            if (pi.DeclaringType.Name == "FillPatternPropertyDetails" && pi.Name.Equals("FillGrids"))
            {
                areEqual = customEqualityComparer.AreCollectionTheSame_MatchInSequence(val1 as IEnumerable, val2 as IEnumerable, level);
            }

            return areEqual;
        }


        /// <summary>
        /// SampleHeight and CutoffHeight on CompoundStructure are excluded from property
        /// comparison; every other type and name returns false.
        /// </summary>
        public static bool IsPropertyOnPlatformSpecificIgnoreList(Type type, string propertyName)
        {
            bool isOnIgnoreList = false;
            if (type == typeof(CompoundStructure))
            {
                // these parametes keep changing a little
                isOnIgnoreList = (propertyName.Equals("SampleHeight") || propertyName.Equals("CutoffHeight"));
            }
            return isOnIgnoreList;
        }

        /// <summary>
        /// This is the method-side twin of the list above. Property getters reached as methods
        /// carry the get_ prefix, so those names are listed here.
        /// </summary>
        public static bool IssMethodOnPlatformSpecificIgnoreList(Type type, string methodName)
        {
            bool isOnIgnoreList = false;
            if (type == typeof(CompoundStructure))
            {
                // these parametes keep changing a little
                isOnIgnoreList = (methodName.Equals("get_SampleHeight") || methodName.Equals("get_CutoffHeight"));
            }
            return isOnIgnoreList;
        }
    }
}
