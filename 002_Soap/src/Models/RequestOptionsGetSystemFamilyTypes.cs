/*
 * Carries the options for listing system family types, mirroring the shared parameter and view
 * filter option classes with the same sort flags, include flags, search text and two kinds of
 * paging, plus two extra narrowing fields. As in those classes, the sort flags are independent
 * booleans with no check that only one is set, and the paging numbers have no range limits. Every
 * property maps to a fixed JSON key, so renaming a property in C# leaves the wire format
 * untouched.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsGetSystemFamilyTypes
    {
        public RequestOptionsGetSystemFamilyTypes() { }
        /// <summary>
        /// Fifteen optional arguments; the first thirteen match the shared parameter and view
        /// filter constructors in order and type, and the last two are specific to this class.
        /// </summary>
        public RequestOptionsGetSystemFamilyTypes(Nullable<bool> isSortByName = null, Nullable<bool> isSortByCreatedDate = null, Nullable<bool> isSortByAuthor = null, Nullable<bool> isSortOrderDescending = null, Nullable<bool> isIncludeGeneralSystemFamilyTypes = null, Nullable<bool> isIncludeMetricSystemFamilyTypes = null, Nullable<bool> isIncludeImperialSystemFamilyTypes = null, Nullable<bool> hideSystemFamilyTypesInProject = null, string searchText = null, string continuationToken = null, string customaPagingContinuationCode = null, Nullable<int> top = null, Nullable<int> skip = null, string systemFamilyType = null, Nullable<int> guardianPropertyKind = null)
        {
            this.IsSortByName = isSortByName;
            this.IsSortByCreatedDate = isSortByCreatedDate;
            this.IsSortByAuthor = isSortByAuthor;
            this.IsSortOrderDescending = isSortOrderDescending;
            this.IsIncludeGeneralSystemFamilyTypes = isIncludeGeneralSystemFamilyTypes;
            this.IsIncludeMetricSystemFamilyTypes = isIncludeMetricSystemFamilyTypes;
            this.IsIncludeImperialSystemFamilyTypes = isIncludeImperialSystemFamilyTypes;
            this.HideSystemFamilyTypesInProject = hideSystemFamilyTypesInProject;
            this.SearchText = searchText;
            this.ContinuationToken = continuationToken;
            this.CustomaPagingContinuationCode = customaPagingContinuationCode;
            this.Top = top;
            this.Skip = skip;
            this.SystemFamilyType = systemFamilyType;
            this.GuardianPropertyKind = guardianPropertyKind;
        }
        [JsonProperty(PropertyName = "IsSortByName")]
        public Nullable<bool> IsSortByName { get; set; }

        [JsonProperty(PropertyName = "IsSortByCreatedDate")]
        public Nullable<bool> IsSortByCreatedDate { get; set; }

        [JsonProperty(PropertyName = "IsSortByAuthor")]
        public Nullable<bool> IsSortByAuthor { get; set; }

        [JsonProperty(PropertyName = "IsSortOrderDescending")]
        public Nullable<bool> IsSortOrderDescending { get; set; }

        [JsonProperty(PropertyName = "IsIncludeGeneralSystemFamilyTypes")]
        public Nullable<bool> IsIncludeGeneralSystemFamilyTypes { get; set; }

        [JsonProperty(PropertyName = "IsIncludeMetricSystemFamilyTypes")]
        public Nullable<bool> IsIncludeMetricSystemFamilyTypes { get; set; }

        [JsonProperty(PropertyName = "IsIncludeImperialSystemFamilyTypes")]
        public Nullable<bool> IsIncludeImperialSystemFamilyTypes { get; set; }

        [JsonProperty(PropertyName = "HideSystemFamilyTypesInProject")]
        public Nullable<bool> HideSystemFamilyTypesInProject { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        /// <summary>
        /// This token string and the next one are kept as given, with no parsing in this class.
        /// </summary>
        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        /// Top and Skip are independent nullable ints, and no relation between them is enforced.
        /// </summary>
        [JsonProperty(PropertyName = "Top")]
        public Nullable<int> Top { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public Nullable<int> Skip { get; set; }

        /// <summary>
        /// A free-form string rather than an enum, so no value is rejected at this point.
        /// </summary>
        [JsonProperty(PropertyName = "SystemFamilyType")]
        public string SystemFamilyType { get; set; }

        /// <summary>
        /// A plain nullable int; this class attaches no meaning to the number and accepts any
        /// value.
        /// </summary>
        [JsonProperty(PropertyName = "GuardianPropertyKind")]
        public Nullable<int> GuardianPropertyKind { get; set; }
    }
}
