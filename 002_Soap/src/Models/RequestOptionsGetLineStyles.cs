/*
 * Describes one query for line styles using the same sort, include, hide, search and paging fields
 * as the line pattern request. The one difference is that the first include flag is
 * IsIncludeGenericLineStyles, where the pattern requests say General. Each nullable property is
 * written under the name in its JsonProperty attribute and stays null unless the 13-argument
 * constructor or a setter sets it.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;

    public class RequestOptionsGetLineStyles
    {
        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetLineStyles class.
        /// </summary>
        public RequestOptionsGetLineStyles()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RequestOptionsGetLineStyles class.
        /// </summary>
        public RequestOptionsGetLineStyles(bool? isSortByName = null, bool? isSortByCreatedDate = null, bool? isSortByAuthor = null, bool? isSortOrderDescending = null, bool? isIncludeGenericLineStyles = null, bool? isIncludeMetricLineStyles = null, bool? isIncludeImperialLineStyles = null, bool? hideLineStylesInProject = null, string searchText = null, string continuationToken = null, string customaPagingContinuationCode = null, int? top = null, int? skip = null)
        {
            // Arguments map one-to-one onto properties in declaration order; with eight adjacent
            // bool? parameters, named arguments keep a flag from landing in its neighbour's
            // property.
            IsSortByName = isSortByName;
            IsSortByCreatedDate = isSortByCreatedDate;
            IsSortByAuthor = isSortByAuthor;
            IsSortOrderDescending = isSortOrderDescending;
            IsIncludeGenericLineStyles = isIncludeGenericLineStyles;
            IsIncludeMetricLineStyles = isIncludeMetricLineStyles;
            IsIncludeImperialLineStyles = isIncludeImperialLineStyles;
            HideLineStylesInProject = hideLineStylesInProject;
            SearchText = searchText;
            ContinuationToken = continuationToken;
            CustomaPagingContinuationCode = customaPagingContinuationCode;
            Top = top;
            Skip = skip;
        }

        [JsonProperty(PropertyName = "IsSortByName")]
        public bool? IsSortByName { get; set; }

        [JsonProperty(PropertyName = "IsSortByCreatedDate")]
        public bool? IsSortByCreatedDate { get; set; }

        [JsonProperty(PropertyName = "IsSortByAuthor")]
        public bool? IsSortByAuthor { get; set; }

        [JsonProperty(PropertyName = "IsSortOrderDescending")]
        public bool? IsSortOrderDescending { get; set; }

        /// <summary>
        /// The JSON name is IsIncludeGenericLineStyles, not General, so code that builds this
        /// alongside the pattern requests must use this exact property.
        /// </summary>
        [JsonProperty(PropertyName = "IsIncludeGenericLineStyles")]
        public bool? IsIncludeGenericLineStyles { get; set; }

        [JsonProperty(PropertyName = "IsIncludeMetricLineStyles")]
        public bool? IsIncludeMetricLineStyles { get; set; }

        [JsonProperty(PropertyName = "IsIncludeImperialLineStyles")]
        public bool? IsIncludeImperialLineStyles { get; set; }

        [JsonProperty(PropertyName = "HideLineStylesInProject")]
        public bool? HideLineStylesInProject { get; set; }

        [JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        /// <summary>
        /// Continuation values and Top/Skip are carried side by side and passed through unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        /// Top and Skip are not range-checked here; zero or negative values are sent as given.
        /// </summary>
        [JsonProperty(PropertyName = "Top")]
        public int? Top { get; set; }

        [JsonProperty(PropertyName = "Skip")]
        public int? Skip { get; set; }
    }
}
