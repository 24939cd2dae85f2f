/*
 * Models one filter as a member path, a value and optional display text, all kept as strings, plus
 * a nullable IsValueFilter flag. Each setter compares with the stored value and raises a change
 * notification only on a real change. The static Create overloads turn the filter control's
 * descriptions into lists of these filters. Any entry that the single-filter Create rejects is
 * dropped.
 */
using Newtonsoft.Json;
using Soap.CustomControls.TreeListView.FilterControl;
using Soap.MVVM;
using System;
using System.Collections.Generic;


namespace Soap.Models
{
    [Serializable]
    public class CustomFilter : NotifyPropertyBase
    {
        private string memberpath = null;
        [JsonProperty(PropertyName = nameof(Memberpath))]
        public string Memberpath
        {
            get => memberpath;
            set
            {
                // string.Equals is ordinal and treats two nulls as equal, so setting null over
                // null raises nothing.
                if (string.Equals(this.memberpath, value)) return;
                this.memberpath = value;
                OnPropertyChanged(nameof(this.Memberpath));
            }
        }

        private string displayText = null;
        [JsonProperty(PropertyName = nameof(DisplayText))]
        public string DisplayText
        {
            get => displayText;
            set
            {
                if (string.Equals(this.displayText, value)) return;
                this.displayText = value;
                OnPropertyChanged(nameof(this.DisplayText));
            }
        }

        private string value = null;
        [JsonProperty(PropertyName = nameof(Value))]
        public string Value
        {
            get => value;
            set
            {
                if (string.Equals(this.value, value)) return;
                this.value = value;
                OnPropertyChanged(nameof(this.Value));
            }
        }

        private bool? isValueFilter = null;
        [JsonProperty(PropertyName = nameof(IsValueFilter))]
        public bool? IsValueFilter
        {
            get => isValueFilter;
            set
            {
                // Nullable bool compared with ==, so null, true and false are three distinct
                // states, and null over null is not a change.
                if (this.isValueFilter == value) return;
                this.isValueFilter = value;
                OnPropertyChanged(nameof(this.IsValueFilter));
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the path is null, empty or whitespace, or when
        /// the value is null; an empty string value is accepted.
        /// </summary>
        public static CustomFilter Create(string memberPath, string value, string displayText = null)
        {
            if (string.IsNullOrWhiteSpace(memberPath) ||
                value == null)
            {
                return null;
            }
            return new CustomFilter()
            {
                Memberpath = memberPath,
                Value = value,
                DisplayText = displayText
            };
        }

        public static List<CustomFilter> Create(List<FilterDescriptionViewModel> filterDescriptions, bool addDisplayText = false)
        {
            List<CustomFilter> list = new List<CustomFilter>();

            foreach (FilterDescriptionViewModel item in filterDescriptions)
            {
                // Display text is copied only when addDisplayText is true; otherwise the filter
                // gets null.
                string v = addDisplayText ? item.DisplayText : null;
                // A null description value becomes the literal text "null", so entries here are
                // dropped only for a blank member path; a value of 5 becomes "5" through ToString.
                string value = "null";
                if (item.Value != null)
                {
                    value = item.Value.ToString();
                }

                var filter = Create(item.MemberPath, value, v);
                if (filter != null)
                {
                    list.Add(filter);
                }
            }
            return list;
        }

        /// <summary>
        /// Unlike the view-model overload, a null Value here is not replaced by "null"; such an
        /// entry is skipped.
        /// </summary>
        public static List<CustomFilter> Create(List<FilterDescription> filterDescriptions)
        {
            List<CustomFilter> list = new List<CustomFilter>();

            foreach (FilterDescription item in filterDescriptions)
            {
                // Display text is always copied here, with no flag to turn it off.
                var filter = Create(item.MemberPath, item.Value?.ToString(), item.DisplayText);

                if (filter != null)
                {
                    list.Add(filter);
                }
            }
            return list;
        }

        public CustomFilter() { }
        /// <summary>
        /// All arguments are optional and go through the setters, so each assignment follows the
        /// same compare-then-notify path as later changes.
        /// </summary>
        public CustomFilter(string memberpath = null, string displayText = null, string value = null, bool? isValueFilter = null)
        {
            this.Memberpath = memberpath;
            this.DisplayText = displayText;
            this.Value = value;
            this.IsValueFilter = isValueFilter;
        }
    }
}
