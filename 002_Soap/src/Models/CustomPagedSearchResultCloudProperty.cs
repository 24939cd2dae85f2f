/*
 * Adapts one JSON page of CloudProperty results to IPagedDataResponse. Paging state is derived
 * from total, skipped and top counts. The page also carries three pattern flags that are passed
 * through unchanged.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using System.Collections.Generic;

namespace Soap.Models
{
    public class CustomPagedSearchResultCloudProperty : IPagedDataResponse<Soap.Models.CloudProperty>
    {
        /// <summary>
        /// Returns the marker string only when TotalRecordCount exceeds Top plus Skip, and the
        /// setter ignores its value. For example, total 30 with skip 20 and top 10 gives 30 &gt;
        /// 30, which is false, so the result is null. With both counts null, Top and Skip read 0,
        /// so any positive total returns the marker.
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
        /// Top and Skip read null counts as 0 and write straight through to the nullable counts.
        /// </summary>
        public int Top { get => ResultTopCount.GetValueOrDefault(); set => ResultTopCount = value; }
        public int Skip { get => ResultSkippedCount.GetValueOrDefault(); set => ResultSkippedCount = value; }

        /// <summary>
        /// Returns the deserialized list without copying it, so it may be null.
        /// </summary>
        public IList<CloudProperty> GetDataList()
        {
            return DataList;
        }
        public CustomPagedSearchResultCloudProperty()
        {
        }

        /// <summary>
        /// The constructor only stores its arguments. The three pattern flags take no part in
        /// paging.
        /// </summary>
        public CustomPagedSearchResultCloudProperty(long? totalRecordCount = null, int? resultSkippedCount = null, int? resultTopCount = null, global::System.Collections.Generic.IList<global::Soap.Models.CloudProperty> dataList = null, bool? hasGenericPattens = null, bool? hasImperialPatterns = null, bool? hasMetricPatterns = null)
        {
            TotalRecordCount = totalRecordCount;
            ResultSkippedCount = resultSkippedCount;
            ResultTopCount = resultTopCount;
            DataList = dataList;
            HasGenericPattens = hasGenericPattens;
            HasImperialPatterns = hasImperialPatterns;
            HasMetricPatterns = hasMetricPatterns;
        }
        [JsonProperty(PropertyName = "TotalRecordCount")]
        public long? TotalRecordCount { get; set; }
        [JsonProperty(PropertyName = "ResultSkippedCount")]
        public int? ResultSkippedCount { get; set; }
        [JsonProperty(PropertyName = "ResultTopCount")]
        public int? ResultTopCount { get; set; }
        [JsonProperty(PropertyName = "DataList")]
        public System.Collections.Generic.IList<global::Soap.Models.CloudProperty> DataList { get; set; }
        /// <summary>
        /// The property name must keep this exact spelling because it matches the JSON key.
        /// </summary>
        [JsonProperty(PropertyName = "HasGenericPattens")]
        public bool? HasGenericPattens { get; set; }
        [JsonProperty(PropertyName = "HasImperialPatterns")]
        public bool? HasImperialPatterns { get; set; }
        [JsonProperty(PropertyName = "HasMetricPatterns")]
        public bool? HasMetricPatterns { get; set; }
    }
}
