using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// Skip/take project page. Top and Skip are aliases over the serialized Taken and Skipped
    /// values.
    /// </summary>
    public class PagedTokenResponseSkipTakeProjectInfo : IPagedDataResponse<ProjectInfo>
	{
        /// <summary>
        ///     Gets or sets the taken. Uses the value of Taken
        /// </summary>
        public int Top
        {
            // Null Taken reads as 0. Assigning Top always makes Taken non-null.
            get => Taken ?? 0;
            set => Taken = value;
        }

        /// <summary>
        ///     Gets or sets the skip. Uses the value of Skipped
        /// </summary>
        public int Skip
        {
            get => Skipped ?? 0;
            set => Skipped = value;
        }

        public string ContinuationToken { get; set; }

        public string CustomaPagingContinuationCode { get; set; }

        public long? TotalRecordCount { get; set; }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through IPagedDataResponse.
        /// The list returned is a copy, or null when DataList is null.
        /// </summary>
        IList<ProjectInfo> IPagedDataResponse<ProjectInfo>.GetDataList()
        {
            return DataList?.Select(x => x).ToList();
        }

        //Give feedback for search query
        [JsonProperty(PropertyName = "Skipped")]
        public int? Skipped { get; set; }

        /// <summary>
        ///     Feedbacka bout the code how many items are displayed on the server. Currently not needed for evaluation on the
        ///     client
        /// </summary>
        [JsonProperty(PropertyName = "Taken")]
        public int? Taken { get; set; }

        [JsonProperty(PropertyName = "DataList")]
        public IList<ProjectInfo> DataList { get; set; }

        public PagedTokenResponseSkipTakeProjectInfo(int? skipped = null, int? taken = null,
            IList<ProjectInfo> dataList = null)
        {
            Skipped = skipped;
            Taken = taken;
            DataList = dataList;
        }

        public PagedTokenResponseSkipTakeProjectInfo()
        {
        }

    }
}
