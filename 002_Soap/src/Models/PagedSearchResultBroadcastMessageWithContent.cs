namespace Soap.Models
{
    using Soap.MVVM;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// A class for Paged Query results for BroadcastMessageWithContent.
    /// </summary>
    /// <seealso cref="IPagedDataResponse{BroadcastMessageWithContent}"/>
    public partial class PagedSearchResultBroadcastMessageWithContent : IPagedDataResponse<BroadcastMessageWithContent>
    {
        /// <summary>
        /// Gets or sets the ResultTopCount.
        /// </summary>
        public int Top { get; set; }

        /// <summary>
        /// Gets or sets the ResultSkippedCount.
        /// </summary>
        public int Skip { get; set; }

        /// <summary>
        /// Returns DataList.
        /// </summary>
        /// <returns></returns>
        public IList<BroadcastMessageWithContent> GetDataList()
        {
            // Returns the same list instance, so callers that change it change this page. Null
            // when the service sent no DataList or the list-less constructor was used.
            return DataList;
        }
    }
}
