/*
 * Returns one page of changeset search rows in DataList, together with the counts
 * TotalRecordCount, ResultSkippedCount and ResultTopCount, plus three pattern flags. The class
 * only carries these values. It does not check that the skipped count plus the list length stays
 * within the total.
 */
namespace Soap.Models
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class CustomPagedSearchResultCloudPropertyChangesetV2SearchModel
    {
        public CustomPagedSearchResultCloudPropertyChangesetV2SearchModel() { }

        public CustomPagedSearchResultCloudPropertyChangesetV2SearchModel(long? totalRecordCount = null, int? resultSkippedCount = null, int? resultTopCount = null, IList<Soap.Models.CloudPropertyChangesetV2SearchModel> dataList = null, bool? hasGenericPattens = null, bool? hasImperialPatterns = null, bool? hasMetricPatterns = null)
        {
            this.TotalRecordCount = totalRecordCount;
            this.ResultSkippedCount = resultSkippedCount;
            this.ResultTopCount = resultTopCount;
            this.DataList = dataList;
            this.HasGenericPattens = hasGenericPattens;
            this.HasImperialPatterns = hasImperialPatterns;
            this.HasMetricPatterns = hasMetricPatterns;
        }

        /// <summary>
        /// TotalRecordCount is a long while the skip and top counts are int, so a total above
        /// 2,147,483,647 still fits even though the page counts cannot exceed that value.
        /// </summary>
        [JsonProperty(PropertyName = "TotalRecordCount")]
        public long? TotalRecordCount { get; set; }

        [JsonProperty(PropertyName = "ResultSkippedCount")]
        public int? ResultSkippedCount { get; set; }

        [JsonProperty(PropertyName = "ResultTopCount")]
        public int? ResultTopCount { get; set; }

        [JsonProperty(PropertyName = "DataList")]
        public IList<CloudPropertyChangesetV2SearchModel> DataList { get; set; }

        /// <summary>
        /// UI usage only
        /// </summary>
        [JsonProperty(PropertyName = "HasGenericPattens")]
        public bool? HasGenericPattens { get; set; }

        /// <summary>
        /// UI usage only
        /// </summary>
        [JsonProperty(PropertyName = "HasImperialPatterns")]
        public bool? HasImperialPatterns { get; set; }

        /// <summary>
        /// HasMetricPatterns, like the two flags above it, is never derived from DataList here, so
        /// whoever builds the result must set all three.
        /// </summary>
        [JsonProperty(PropertyName = "HasMetricPatterns")]
        public bool? HasMetricPatterns { get; set; }
    }
}
