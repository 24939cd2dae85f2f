/*
 * Decides whether two custom tab settings hold the same configuration by walking a chain of
 * null-aware comparisons: order number, search text and sort list, then the project filter's plain
 * filters, range filters and tag filter. Every list comparison is positional, so the same entries
 * in a different order count as different. At every level two nulls are equal, and exactly one
 * null means different. Strings are compared ordinally, so case and culture differences count. The
 * class keeps no per-call state, and one lazily created instance is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.Models;

namespace Soap.CompanySettings.ProjectsFeed.Filter
{
    public class FilterCompareContext
    {
        /// <summary>
        /// Backing field for the shared instance, which stays null until Instance is first read.
        /// </summary>
        private static FilterCompareContext _compareContext;

        public static FilterCompareContext Instance
        {
            get
            {
                // The first read creates the instance, and every later read returns that same
                // object.
                if (_compareContext == null)
                {
                    _compareContext = new FilterCompareContext();
                }
                return _compareContext;
            }
        }

        /// <summary>
        /// Returns true only when every checked part matches, and stops at the first mismatch. For
        /// example, settings with OrderNumber 1 and 2 return false before SearchText is looked at.
        /// </summary>
        public bool AreCustomTabSettingsEqual(CustomTabSettings currentTabSetting, CustomTabSettings originalTabSetting)
        {
            // This pattern is repeated in every helper below: both null counts as equal, and a
            // single null counts as different.
            if (currentTabSetting == null && originalTabSetting == null)
            {
                return true;
            }
            if (currentTabSetting == null || originalTabSetting == null)
            {
                return false;
            }

            if (currentTabSetting.OrderNumber != originalTabSetting.OrderNumber)
            {
                return false;
            }

            // The comparison is ordinal, so "abc" and "ABC" differ, and null and "" also differ.
            if (!string.Equals(currentTabSetting.SearchText, originalTabSetting.SearchText, StringComparison.Ordinal))
            {
                return false;
            }

            // Order-sensitive comparison: sorts [Name asc, Date desc] and [Date desc, Name asc]
            // return false even though they hold the same entries.
            if (!AreOrderDirectionListsEqual(currentTabSetting.Sorts, originalTabSetting.Sorts))
            {
                return false;
            }

            if (!AreProjectFiltersEqual(currentTabSetting.Filter, originalTabSetting.Filter))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lists must have equal counts and match index by index on MemberPath and IsAscending.
        /// </summary>
        private bool AreOrderDirectionListsEqual(IList<OrderDirection> list1, IList<OrderDirection> list2)
        {
            if (list1 == null && list2 == null)
            {
                return true;
            }
            if (list1 == null || list2 == null)
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list1.Count; i++)
            {
                var orderDirection1 = list1[i];
                var orderDirection2 = list2[i];
                // Two null entries at the same index are treated as a match and skipped.
                if (orderDirection1 == null && orderDirection2 == null)
                {
                    continue;
                }
                if (orderDirection1 == null || orderDirection2 == null)
                {
                    return false;
                }

                if (!string.Equals(orderDirection1.MemberPath, orderDirection2.MemberPath, StringComparison.Ordinal))
                {
                    return false;
                }

                if (orderDirection1.IsAscending != orderDirection2.IsAscending)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares column lists in order, and only ColumnName is compared for each entry.
        /// </summary>
        private bool AreColumnConfigListsEqual(IList<ColumnConfig> list1, IList<ColumnConfig> list2)
        {
            if (list1 == null && list2 == null)
            {
                return true;
            }
            if (list1 == null || list2 == null)
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list1.Count; i++)
            {
                var columnConfig1 = list1[i];
                var columnConfig2 = list2[i];
                if (columnConfig1 == null && columnConfig2 == null)
                {
                    continue;
                }
                if (columnConfig1 == null || columnConfig2 == null)
                {
                    return false;
                }

                if (!string.Equals(columnConfig1.ColumnName, columnConfig2.ColumnName, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Two project filters are equal when their plain filters, range filters and tag filter all
        /// match, checked in that order.
        /// </summary>
        private bool AreProjectFiltersEqual(ProjectFilter filter1, ProjectFilter filter2)
        {
            if (filter1 == null && filter2 == null)
            {
                return true;
            }
            if (filter1 == null || filter2 == null)
            {
                return false;
            }

            if (!AreCustomFilterListsEqual(filter1.Filters, filter2.Filters))
            {
                return false;
            }

            if (!AreCustomRangeFilterListsEqual(filter1.RangeFilters, filter2.RangeFilters))
            {
                return false;
            }

            if (!AreCustomTagFiltersEqual(filter1.TagFilter, filter2.TagFilter))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Entries are matched by index on Memberpath and Value only.
        /// </summary>
        private bool AreCustomFilterListsEqual(IList<CustomFilter> list1, IList<CustomFilter> list2)
        {
            if (list1 == null && list2 == null)
            {
                return true;
            }
            if (list1 == null || list2 == null)
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list1.Count; i++)
            {
                var customFilter1 = list1[i];
                var customFilter2 = list2[i];
                if (customFilter1 == null && customFilter2 == null)
                {
                    continue;
                }
                if (customFilter1 == null || customFilter2 == null)
                {
                    return false;
                }

                if (!string.Equals(customFilter1.Memberpath, customFilter2.Memberpath, StringComparison.Ordinal))
                {
                    return false;
                }

                if (!string.Equals(customFilter1.Value, customFilter2.Value, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// All four members must match at each index. FromRange and ToRange are compared as
        /// strings, so "1" and "01" count as different.
        /// </summary>
        private bool AreCustomRangeFilterListsEqual(IList<CustomRangeFilter> list1, IList<CustomRangeFilter> list2)
        {
            if (list1 == null && list2 == null)
            {
                return true;
            }
            if (list1 == null || list2 == null)
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list1.Count; i++)
            {
                var customRangeFilter1 = list1[i];
                var customRangeFilter2 = list2[i];
                if (customRangeFilter1 == null && customRangeFilter2 == null)
                {
                    continue;
                }
                if (customRangeFilter1 == null || customRangeFilter2 == null)
                {
                    return false;
                }

                if (!string.Equals(customRangeFilter1.MemberPath, customRangeFilter2.MemberPath, StringComparison.Ordinal))
                {
                    return false;
                }

                // RangeType is compared with != as a value, not as a string.
                if (customRangeFilter1.RangeType != customRangeFilter2.RangeType)
                {
                    return false;
                }

                if (!string.Equals(customRangeFilter1.FromRange, customRangeFilter2.FromRange, StringComparison.Ordinal))
                {
                    return false;
                }

                if (!string.Equals(customRangeFilter1.ToRange, customRangeFilter2.ToRange, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The MatchAll flag must match, and LabelsGuid must hold the same strings in the same
        /// order.
        /// </summary>
        private bool AreCustomTagFiltersEqual(CustomTagFilter filter1, CustomTagFilter filter2)
        {
            if (filter1 == null && filter2 == null)
            {
                return true;
            }
            if (filter1 == null || filter2 == null)
            {
                return false;
            }

            if (filter1.MatchAll != filter2.MatchAll)
            {
                return false;
            }

            if (!AreStringListsEqual(filter1.LabelsGuid, filter2.LabelsGuid))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs no separate null-entry check, because string.Equals already treats two null
        /// strings as equal and one null as different.
        /// </summary>
        private bool AreStringListsEqual(IList<string> list1, IList<string> list2)
        {
            if (list1 == null && list2 == null)
            {
                return true;
            }
            if (list1 == null || list2 == null)
            {
                return false;
            }

            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list1.Count; i++)
            {
                var string1 = list1[i];
                var string2 = list2[i];

                if (!string.Equals(string1, string2, StringComparison.Ordinal))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
