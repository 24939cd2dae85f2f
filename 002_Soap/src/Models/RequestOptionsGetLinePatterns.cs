/*
 * Describes one query for line patterns with the same layout as the fill pattern request minus
 * IsShowModelPatterns: sort flags, general, metric and imperial include flags, a hide flag, a
 * search text and paging values. Each nullable property is written under the name in its
 * JsonProperty attribute and stays null unless the 13-argument constructor or a setter fills it.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class RequestOptionsGetLinePatterns
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetLinePatterns
        /// class.
        /// </summary>
        public RequestOptionsGetLinePatterns()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetLinePatterns
        /// class.
        /// </summary>
        public RequestOptionsGetLinePatterns(bool? isSortByName = null, bool? isSortByCreatedDate = null, bool? isSortByAuthor = null, bool? isSortOrderDescending = null, bool? isIncludeGeneralLinePatterns = null, bool? isIncludeMetricLinePatterns = null, bool? isIncludeImperialLinePatterns = null, bool? hideLinePatternsInProject = null, string searchText = null, string continuationToken = null, string customaPagingContinuationCode = null, int? top = null, int? skip = null)
        {
            // Eight bool? arguments run in a row before the strings, so positional calls must keep
            // this exact order or a flag lands in the wrong property.
            IsSortByName = isSortByName;
            IsSortByCreatedDate = isSortByCreatedDate;
            IsSortByAuthor = isSortByAuthor;
            IsSortOrderDescending = isSortOrderDescending;
            IsIncludeGeneralLinePatterns = isIncludeGeneralLinePatterns;
            IsIncludeMetricLinePatterns = isIncludeMetricLinePatterns;
            IsIncludeImperialLinePatterns = isIncludeImperialLinePatterns;
            HideLinePatternsInProject = hideLinePatternsInProject;
            SearchText = searchText;
            ContinuationToken = continuationToken;
            CustomaPagingContinuationCode = customaPagingContinuationCode;
            Top = top;
            Skip = skip;
        }

        /// <summary>
        /// Sort-by flags are independent bool? values, so more than one can be true at once;
        /// nothing here picks between them.
        /// </summary>
        [JsonProperty(PropertyName = "IsSortByName")]
        public bool? IsSortByName { get; set; }

        [JsonProperty(PropertyName = "IsSortByCreatedDate")]
        public bool? IsSortByCreatedDate { get; set; }

        [JsonProperty(PropertyName = "IsSortByAuthor")]
        public bool? IsSortByAuthor { get; set; }

        [JsonProperty(PropertyName = "IsSortOrderDescending")]
        public bool? IsSortOrderDescending { get; set; }

        [JsonProperty(PropertyName = "IsIncludeGeneralLinePatterns")]
        public bool? IsIncludeGeneralLinePatterns { get; set; }

        [JsonProperty(PropertyName = "IsIncludeMetricLinePatterns")]
        public bool? IsIncludeMetricLinePatterns { get; set; }

        [JsonProperty(PropertyName = "IsIncludeImperialLinePatterns")]
        public bool? IsIncludeImperialLinePatterns { get; set; }

        [JsonProperty(PropertyName = "HideLinePatternsInProject")]
        public bool? HideLinePatternsInProject { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        /// <summary>
        /// ContinuationToken, CustomaPagingContinuationCode, Top and Skip are all carried together,
        /// with no rule here on which one to use.
        /// </summary>
        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        /// Top and Skip are not range-checked; negative values are sent as given.
        /// </summary>
        [JsonProperty(PropertyName = "Top")]
        public int? Top { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public int? Skip { get; set; }
    }
}
