/*
 * Represents one page of user command override records with total, skipped and top counts, bound
 * to JSON by Newtonsoft. The paging members expose the counts as plain ints over the same stored
 * values, and the continuation token is computed from those counts on each read. GetDataList
 * returns the stored list directly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    public class CustomPagedUserSettingSearchResultUserCmdOverrideInfo
        : IPagedDataResponse<UserCmdOverrideInfo>
    {
        [JsonProperty(PropertyName = "TotalRecordCount")]
        public long? TotalRecordCount { get; set; }

        [JsonProperty(PropertyName = "ResultSkippedCount")]
        public int? ResultSkippedCount { get; set; }

        [JsonProperty(PropertyName = "ResultTopCount")]
        public int? ResultTopCount { get; set; }

        [JsonProperty(PropertyName = "DataList")]
        public IList<UserCmdOverrideInfo> DataList { get; set; }

        #region interface

        public string ContinuationToken
        {
            get
            {
                // Null TotalRecordCount makes the lifted comparison false, so the token is null.
                // For example, total 30 with Top 10 and Skip 10 gives 30 > 20, which yields
                // "hasmoredata".
                var mightHaveMoreData = TotalRecordCount > Top + Skip;
                return mightHaveMoreData ? "hasmoredata" : null;
            }

            // Assigned values are discarded; the token is always derived.
            set
            {
            }
        }

        public string CustomaPagingContinuationCode
        {
            get
            {
                // Always null; the setter below ignores its value.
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
                // A null count reads as 0; the setter writes through to ResultTopCount.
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
        /// Returns the stored list instance itself, so changes made by callers show up in DataList.
        /// A null DataList is returned as null.
        /// </summary>
        public IList<UserCmdOverrideInfo> GetDataList()
        {
            return this.DataList;
        }

        #endregion interface

        public CustomPagedUserSettingSearchResultUserCmdOverrideInfo()
        {
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor.
        /// </summary>
        public CustomPagedUserSettingSearchResultUserCmdOverrideInfo(long? totalRecordCount = default(long?), int? resultSkippedCount = default(int?), int? resultTopCount = default(int?), IList<UserCmdOverrideInfo> dataList = default(IList<UserCmdOverrideInfo>))
        {
            this.TotalRecordCount = totalRecordCount;
            this.ResultSkippedCount = resultSkippedCount;
            this.ResultTopCount = resultTopCount;
            this.DataList = dataList;
        }
    }
}
