/*
 * Holds the labels applied to an item, grouped by category: each category has a guid, a name and a
 * list of applied labels, and each label records its guid, its name, who applied it and when.
 * Json.NET serializes the stored properties under their own names. TagGuid and Values are computed
 * on each read and left out of JSON. Values builds a new list of label names on every call and
 * gives null when Labels is null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    [Serializable]
    public class AppliedLabelCategory
    {
        [JsonProperty(PropertyName = nameof(CategoryGuid))]
        public string CategoryGuid { get; set; }

        [JsonProperty(PropertyName = nameof(CategoryName))]
        public string CategoryName { get; set; }

        [JsonProperty(PropertyName = nameof(Labels))]
        public IList<AppliedLabels> Labels { get; set; }

        /// <summary>The category as a tag: its guid.</summary>
        [JsonIgnore]
        public string TagGuid => CategoryGuid;

        /// <summary>The tag's values: the names of the labels applied under the category.</summary>
        [JsonIgnore]
        public IList<string> Values => Labels?.Select(x => x.LabelName).ToList();

        public AppliedLabelCategory() { }

        /// <summary>
        /// Every argument is optional, so new AppliedLabelCategory(guid) leaves the name and Labels
        /// null.
        /// </summary>
        public AppliedLabelCategory(string categoryGuid = null, string categoryName = null, IList<AppliedLabels> labels = null)
        {
            this.CategoryGuid = categoryGuid;
            this.CategoryName = categoryName;
            this.Labels = labels;
        }
    }

    [Serializable]
    public class AppliedLabels
    {
        [JsonProperty(PropertyName = nameof(LabelGuid))]
        public string LabelGuid { get; set; }

        [JsonProperty(PropertyName = nameof(LabelName))]
        public string LabelName { get; set; }

        [JsonProperty(PropertyName = nameof(AppliedBy))]
        public string AppliedBy { get; set; }

        /// <summary>
        /// Nullable, so a label with no recorded time holds null here.
        /// </summary>
        [JsonProperty(PropertyName = nameof(AppliedDate))]
        public DateTime? AppliedDate { get; set; }

        public AppliedLabels() { }

        public AppliedLabels(string labelGuid = null, string labelName = null, string appliedBy = null, DateTime? appliedDate = null)
        {
            this.LabelGuid = labelGuid;
            this.LabelName = labelName;
            this.AppliedBy = appliedBy;
            this.AppliedDate = appliedDate;
        }
    }
}
