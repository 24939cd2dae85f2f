/*
 * Describes one query for fill patterns as a JSON object, with each value written under the name
 * in its JsonProperty attribute. It holds sort flags, include flags for general, metric and
 * imperial patterns, two display flags, a search text and paging values. Every property is
 * nullable and stays null unless the 14-argument constructor or a setter supplies it. The line
 * pattern and line style requests use nearly the same shape.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class RequestOptionsGetFillPatterns
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetFillPatterns
        /// class.
        /// </summary>
        public RequestOptionsGetFillPatterns()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetFillPatterns
        /// class.
        /// </summary>
        public RequestOptionsGetFillPatterns(bool? isSortByName = null, bool? isSortByCreatedDate = null, bool? isSortByAuthor = null, bool? isSortOrderDescending = null, bool? isIncludeGeneralFillPatterns = null, bool? isIncludeMetricFillPatterns = null, bool? isIncludeImperialFillPatterns = null, bool? isShowModelPatterns = null, bool? hideFillPatternsInProject = null, string searchText = null, string continuationToken = null, string customaPagingContinuationCode = null, int? top = null, int? skip = null)
        {
            // Nine bool? parameters come first in a row, so a positional call that misplaces one
            // sets a different flag with no compile error; named arguments avoid this.
            IsSortByName = isSortByName;
            IsSortByCreatedDate = isSortByCreatedDate;
            IsSortByAuthor = isSortByAuthor;
            IsSortOrderDescending = isSortOrderDescending;
            IsIncludeGeneralFillPatterns = isIncludeGeneralFillPatterns;
            IsIncludeMetricFillPatterns = isIncludeMetricFillPatterns;
            IsIncludeImperialFillPatterns = isIncludeImperialFillPatterns;
            IsShowModelPatterns = isShowModelPatterns;
            HideFillPatternsInProject = hideFillPatternsInProject;
            SearchText = searchText;
            ContinuationToken = continuationToken;
            CustomaPagingContinuationCode = customaPagingContinuationCode;
            Top = top;
            Skip = skip;
        }

        /// <summary>
        /// The three sort-by flags are independent, so nothing here stops a caller from setting
        /// more than one of them to true.
        /// </summary>
        [JsonProperty(PropertyName = "IsSortByName")]
        public bool? IsSortByName { get; set; }

        [JsonProperty(PropertyName = "IsSortByCreatedDate")]
        public bool? IsSortByCreatedDate { get; set; }

        [JsonProperty(PropertyName = "IsSortByAuthor")]
        public bool? IsSortByAuthor { get; set; }

        [JsonProperty(PropertyName = "IsSortOrderDescending")]
        public bool? IsSortOrderDescending { get; set; }

        /// <summary>
        /// Each include flag is set on its own; nothing here requires any of the three to be true.
        /// </summary>
        [JsonProperty(PropertyName = "IsIncludeGeneralFillPatterns")]
        public bool? IsIncludeGeneralFillPatterns { get; set; }

        [JsonProperty(PropertyName = "IsIncludeMetricFillPatterns")]
        public bool? IsIncludeMetricFillPatterns { get; set; }

        [JsonProperty(PropertyName = "IsIncludeImperialFillPatterns")]
        public bool? IsIncludeImperialFillPatterns { get; set; }

        [JsonProperty(PropertyName = "IsShowModelPatterns")]
        public bool? IsShowModelPatterns { get; set; }

        [JsonProperty(PropertyName = "HideFillPatternsInProject")]
        public bool? HideFillPatternsInProject { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// The payload field is named by the attribute string, spelled as shown. Renaming the
        /// property leaves the payload unchanged, while editing the string changes it.
        /// </summary>
        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        [JsonProperty(PropertyName = "Top")]
        public int? Top { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public int? Skip { get; set; }
    }
}
