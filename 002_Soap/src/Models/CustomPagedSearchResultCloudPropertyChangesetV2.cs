/*
 * Represents one page of changeset search results together with total, skipped and top counts and
 * three pattern flags, bound to JSON by Newtonsoft. Create builds an instance from a search-model
 * page by running each item through CloudPropertyChangesetV2.Create. The paging members expose the
 * counts as plain ints, and GetDataList hands the items out as IChangeset. Top and Skip write to
 * the same stored counts that JSON fills, and the continuation token is computed from them on
 * every read.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.MVVM;

namespace Soap.Models
{
    public class CustomPagedSearchResultCloudPropertyChangesetV2
        : IPagedDataResponse<IChangeset>
    {
        [JsonProperty(PropertyName = "TotalRecordCount")]
        public long? TotalRecordCount { get; set; }

        [JsonProperty(PropertyName = "ResultSkippedCount")]
        public int? ResultSkippedCount { get; set; }

        [JsonProperty(PropertyName = "ResultTopCount")]
        public int? ResultTopCount { get; set; }

        [JsonProperty(PropertyName = "DataList")]
        public IList<CloudPropertyChangesetV2> DataList { get; set; }

        [JsonProperty(PropertyName = "HasGenericPattens")]
        public bool? HasGenericPattens { get; set; }

        [JsonProperty(PropertyName = "HasImperialPatterns")]
        public bool? HasImperialPatterns { get; set; }

        [JsonProperty(PropertyName = "HasMetricPatterns")]
        public bool? HasMetricPatterns { get; set; }

        #region interface

        public string ContinuationToken
        {
            get
            {
                // The comparison is lifted over the nullable total, so a null TotalRecordCount
                // gives false and the token is null. For example, total 120 with Top 50 and Skip
                // 50 gives 120 > 100, which yields "hasmoredata"; with Skip 100 it gives 120 >
                // 150, which yields null.
                var mightHaveMoreData = TotalRecordCount > Top + Skip;
                return mightHaveMoreData ? "hasmoredata" : null;
            }

            // Assigned values are discarded, because the token is always derived from the counts.
            set
            {
            }
        }

        /// <summary>
        /// Reads always return null, and the setter discards any value.
        /// </summary>
        public string CustomaPagingContinuationCode
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        public int Top
        {
            get
            {
                // A missing count reads as 0, and the setter writes back into ResultTopCount, so
                // Top and the JSON field share one store.
                return ResultTopCount ?? 0;
            }

            set
            {
                ResultTopCount = value;
            }
        }

        public int Skip
        {
            get
            {
                return ResultSkippedCount ?? 0;
            }

            set
            {
                ResultSkippedCount = value;
            }
        }

        /// <summary>
        /// Builds a new list on each call, so adding to or removing from the result does not change
        /// DataList.
        /// </summary>
        public IList<IChangeset> GetDataList()
        {
            var cList = this.DataList;
            if (cList == null)
            {
                // A null DataList gives null here, not an empty list.
                return null;
            }

            return cList.Select<CloudPropertyChangesetV2, IChangeset>(x => x).ToList();
        }

        #endregion interface

        #region Backendless Features

        /// <summary>
        /// A null search result gives null; otherwise the counts and flags are copied and the items
        /// are converted.
        /// </summary>
        public static CustomPagedSearchResultCloudPropertyChangesetV2 Create(
            CustomPagedSearchResultCloudPropertyChangesetV2SearchModel pagedSearchResult)
        {
            if (pagedSearchResult == null)
            {
                return null;
            }

            return new CustomPagedSearchResultCloudPropertyChangesetV2
            {
                TotalRecordCount = pagedSearchResult.TotalRecordCount,
                ResultSkippedCount = pagedSearchResult.ResultSkippedCount,
                ResultTopCount = pagedSearchResult.ResultTopCount,
                DataList = ConvertFeed(pagedSearchResult.DataList),
                HasGenericPattens = pagedSearchResult.HasGenericPattens,
                HasImperialPatterns = pagedSearchResult.HasImperialPatterns,
                HasMetricPatterns = pagedSearchResult.HasMetricPatterns,
            };
        }

        /// <summary>
        /// Always returns a list that is empty when the input is null or empty, so a result built
        /// by Create never has a null DataList. Items keep their input order.
        /// </summary>
        private static IList<CloudPropertyChangesetV2> ConvertFeed(
            IList<CloudPropertyChangesetV2SearchModel> cloudPropertyChangesetsV2SearchModel)
        {
            var cList = new List<CloudPropertyChangesetV2>();
            if (cloudPropertyChangesetsV2SearchModel != null &&
                cloudPropertyChangesetsV2SearchModel.Any())
            {
                foreach (var item in cloudPropertyChangesetsV2SearchModel)
                {
                    cList.Add(CloudPropertyChangesetV2.Create(item));
                }
            }

            return cList;
        }

        #endregion Backendless Features

        public CustomPagedSearchResultCloudPropertyChangesetV2()
        {
        }

        /// <summary>
        /// Every parameter is optional, but a call with no arguments binds to the parameterless
        /// constructor.
        /// </summary>
        public CustomPagedSearchResultCloudPropertyChangesetV2(long? totalRecordCount = default(long?), int? resultSkippedCount = default(int?), int? resultTopCount = default(int?), IList<CloudPropertyChangesetV2> dataList = default(IList<CloudPropertyChangesetV2>), bool? hasGenericPattens = default(bool?), bool? hasImperialPatterns = default(bool?), bool? hasMetricPatterns = default(bool?))
        {
            this.TotalRecordCount = totalRecordCount;
            this.ResultSkippedCount = resultSkippedCount;
            this.ResultTopCount = resultTopCount;
            this.DataList = dataList;
            this.HasGenericPattens = hasGenericPattens;
            this.HasImperialPatterns = hasImperialPatterns;
            this.HasMetricPatterns = hasMetricPatterns;
        }
    }
}
