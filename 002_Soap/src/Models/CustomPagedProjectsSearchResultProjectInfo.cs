/*
 * Adapts one JSON page of ProjectInfo search results to IPagedDataResponse. Paging state is
 * derived from TotalRecordCount, ResultSkippedCount and ResultTopCount rather than read from a
 * server token.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using System.Collections.Generic;

namespace Soap.Models
{
    public class CustomPagedProjectsSearchResultProjectInfo:IPagedDataResponse<Models.ProjectInfo>
    {
        /// <summary>
        /// Returns the marker string when more records lie past the current page, and null
        /// otherwise; the setter discards its value. For example, a total of 120 with skip 50 and
        /// top 50 gives 120 &gt; 100, so the marker is returned. A null TotalRecordCount makes the
        /// lifted comparison false, so the result is null.
        /// </summary>
        public string ContinuationToken
        {
            get
            {
                if (TotalRecordCount > Top + Skip)
                {
                    return "hasmoredata";
                }
                return null;
            }
            set
            {

            }
        }

        /// <summary>
        /// Always reads null, and any assigned value is dropped.
        /// </summary>
        public string CustomaPagingContinuationCode { get => null; set { } }
        /// <summary>
        /// Top and Skip map onto the nullable counts and read null as 0.
        /// </summary>
        public int Top { get => ResultTopCount.GetValueOrDefault(); set => ResultTopCount = value; }
        public int Skip { get => ResultSkippedCount.GetValueOrDefault(); set => ResultSkippedCount = value; }

        /// <summary>
        /// Returns the deserialized list as is, so it may be null.
        /// </summary>
        public IList<Models.ProjectInfo> GetDataList()
        {
            return DataList;
        }
        public CustomPagedProjectsSearchResultProjectInfo()
        {
        }

        public CustomPagedProjectsSearchResultProjectInfo(long? totalRecordCount = null, int? resultSkippedCount = null, int? resultTopCount = null, global::System.Collections.Generic.IList<global::Soap.Models.ProjectInfo> dataList = null)
        {
            TotalRecordCount = totalRecordCount;
            ResultSkippedCount = resultSkippedCount;
            ResultTopCount = resultTopCount;
            DataList = dataList;
        }
        [JsonProperty(PropertyName = "TotalRecordCount")]
        public long? TotalRecordCount { get; set; }
        [JsonProperty(PropertyName = "ResultSkippedCount")]
        public int? ResultSkippedCount { get; set; }
        [JsonProperty(PropertyName = "ResultTopCount")]
        public int? ResultTopCount { get; set; }
        [JsonProperty(PropertyName = "DataList")]
        public System.Collections.Generic.IList<global::Soap.Models.ProjectInfo> DataList { get; set; }
    }
}
