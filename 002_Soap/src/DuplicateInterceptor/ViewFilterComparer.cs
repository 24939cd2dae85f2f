/*
 * Compares Revit view filters and the element filters inside them. ParameterFilterElement equality
 * escalates through several steps. It first compares category lists, then the whole element as an
 * object, then the filter parameter ids overall and per category, and then the element filter.
 * Logical filters recurse into their children split by type, and parameter filters compare their
 * inversion flag and rules.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace Soap.DuplicateInterceptor
{
    public class ViewFilterComparer
    {
        public static bool AreEqual(ParameterFilterElement viewFilter1, ParameterFilterElement viewFilter2)
        {
            if (viewFilter1 == null && viewFilter2 == null)
                return true;
            if (viewFilter1 == null || viewFilter2 == null) 
                return false;

            var cats1 = GetCategories(viewFilter1);
            var cats2 = GetCategories(viewFilter2);
            // Differing category lists end the comparison as false. When the whole-object
            // comparison succeeds, the per-part checks below are skipped.
            if (RevitPropertyEqualityComparer.CompareAsObjects(cats1, cats2))
            {
                // Check to see if the entire stack is the same. This is the fastest method. 
                if (RevitPropertyEqualityComparer.CompareAsObjects(viewFilter1, viewFilter2))
                    return true;
                var ids1 = viewFilter1.GetElementFilterParameters();
                var ids2 = viewFilter2.GetElementFilterParameters();
                if (RevitPropertyEqualityComparer.CompareAsObjects(ids1, ids2))
                {
                    bool sameFilterForAllCategories = true;
                    // Per-category parameter ids are compared over filter1's categories. Since the
                    // category lists already matched, these are the same categories on both sides.
                    foreach (var cat in cats1)
                    {
                        var catParamIds1 = viewFilter1.GetElementFilterParametersForCategory(cat);
                        var catParamIds2 = viewFilter2.GetElementFilterParametersForCategory(cat);
                        var sameFilterForCategory = RevitPropertyEqualityComparer.CompareAsObjects(catParamIds1, catParamIds2);
                        if (!sameFilterForCategory)
                        {
                            sameFilterForAllCategories = false;
                            break;
                        }
                    }
                    if (sameFilterForAllCategories && RevitPropertyEqualityComparer.CompareAsObjects(viewFilter1.GetElementFilter(), viewFilter2.GetElementFilter()))
                        return true;
                }

            }
            return false;
        }

        public static bool AreLogicalFiltersSame(ElementLogicalFilter filter1, ElementLogicalFilter filter2)
        {
            if (filter1.Inverted == filter2.Inverted)
            {
                // Children are split into parameter filters and nested logical filters, and each
                // group is compared as a collection. Children of any other filter type are left
                // out of both lists.
                var e1 = filter1.GetFilters()?.OfType<ElementParameterFilter>()?.ToList();
                var e2 = filter2.GetFilters()?.OfType<ElementParameterFilter>()?.ToList();
                if (CustomEqualityComparer.AreCollectionTheSame(e1, e2, 0))
                {
                    var c1 = filter1.GetFilters()?.OfType<ElementLogicalFilter>()?.ToList();
                    var c2 = filter2.GetFilters()?.OfType<ElementLogicalFilter>()?.ToList();
                    if (CustomEqualityComparer.AreCollectionTheSame(c1, c2, int.MinValue))
                        return true;
                }
            }
            return false;
        }
        public static bool AreElementParametersSame(ElementParameterFilter filter1, ElementParameterFilter filter2)
        {
            return filter1.Inverted == filter2.Inverted
                && RevitPropertyEqualityComparer.CompareAsObjects(filter1.GetRules(), filter2.GetRules());
        }

        /// <summary>
        /// When GetCategories throws, the exception is swallowed and null is returned, so the
        /// caller sees null instead of an exception.
        /// </summary>
        private static List<ElementId> GetCategories(ParameterFilterElement viewFilter)
        {
            try
            {
                return viewFilter.GetCategories()?.ToList();
            }
            catch { }
            return null;
        }
    }
}
