/*
 * Describes a range filter on one member path, with both ends kept as strings, a nullable numeric
 * RangeType and a nullable IsValueFilter flag, serialized by Json.NET under the property names.
 * The two single-filter Create overloads check their input and return null instead of a filter
 * when it is unusable. The list overloads do no conversion: they collect the descriptions whose
 * Value already holds a CustomRangeFilter.
 */
using Newtonsoft.Json;
using Soap.CustomControls.TreeListView.FilterControl;
using System;
using System.Collections.Generic;

namespace Soap.Models
{
    [Serializable]
    public class CustomRangeFilter
    {
        [JsonProperty(PropertyName = nameof(MemberPath))]
        public string MemberPath { get; set; }

        [JsonProperty(PropertyName = nameof(FromRange))]
        public string FromRange { get; set; }

        [JsonProperty(PropertyName = nameof(ToRange))]
        public string ToRange { get; set; }

        [JsonProperty(PropertyName = nameof(RangeType))]
        public int? RangeType { get; set; }

        [JsonProperty(PropertyName = nameof(IsValueFilter))]
        public bool? IsValueFilter { get; set; }

        public static CustomRangeFilter Create(string memberPath, string fromRange, string toRange)
        {
            // && binds tighter than ||, so this rejects a blank path, or both ends blank; one open
            // end is allowed, e.g. ("Area", "", "100") gives a filter with an empty FromRange and
            // ToRange "100".
            if (string.IsNullOrWhiteSpace(memberPath) ||
                string.IsNullOrWhiteSpace(fromRange) && string.IsNullOrWhiteSpace(toRange))
            {
                return null;
            }
            // This overload always records RangeType 0; use the four-argument overload for any
            // other type.
            return new CustomRangeFilter()
            {
                MemberPath = memberPath,
                FromRange = fromRange,
                ToRange = toRange,
                RangeType = 0,
            };
        }

        public static CustomRangeFilter Create(string memberPath, string fromRange, string toRange, int rangeType)
        {
            if (string.IsNullOrWhiteSpace(memberPath) ||
                string.IsNullOrWhiteSpace(fromRange) && string.IsNullOrWhiteSpace(toRange))
            {
                return null;
            }
            return new CustomRangeFilter()
            {
                MemberPath = memberPath,
                FromRange = fromRange,
                ToRange = toRange,
                RangeType = rangeType,
            };
        }

        public static List<CustomRangeFilter> Create(List<FilterDescriptionViewModel> filterDescriptions)
        {
            List<CustomRangeFilter> list = new List<CustomRangeFilter>();

            foreach (FilterDescriptionViewModel filterDescription in filterDescriptions)
            {
                // The pattern match adds the same instance held in the description, so later edits
                // to it show in both places; descriptions holding any other kind of value are
                // skipped.
                if (filterDescription.Value is CustomRangeFilter filter)
                {
                    list.Add(filter);
                }
            }
            return list;
        }

        public static List<CustomRangeFilter> Create(List<FilterDescription> filterDescriptions)
        {
            List<CustomRangeFilter> list = new List<CustomRangeFilter>();

            foreach (FilterDescription filterDescription in filterDescriptions)
            {
                if (filterDescription.Value is CustomRangeFilter filter)
                {
                    list.Add(filter);
                }
            }
            return list;
        }

        public CustomRangeFilter() { }
        /// <summary>
        /// Unlike the Create overloads, this constructor checks nothing and leaves RangeType null
        /// unless one is given.
        /// </summary>
        public CustomRangeFilter(string memberPath = null, string fromRange = null, string toRange = null, int? rangeType = null, bool? isValueFilter = null)
        {
            this.MemberPath = memberPath;
            this.FromRange = fromRange;
            this.ToRange = toRange;
            this.RangeType = rangeType;
            this.IsValueFilter = isValueFilter;
        }
    }
}
