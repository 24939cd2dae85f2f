/*
 * Wraps one page of activity-feed results for the paged-data interface. Create builds it from a
 * search model: it copies the continuation token, the paging counts and the total, and converts
 * each feed item with ActivityFeed.Create. Top and Skip expose the nullable server counts as plain
 * ints, with null read as 0.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    public class PagedSearchResultActivityFeed : IPagedDataResponse<ActivityFeed>
	{
		/// <summary>
		/// A null search model gives a null page instead of an empty one.
		/// </summary>
		public static PagedSearchResultActivityFeed Create(PagedSearchResultActivityFeedSearchModel pagedSearchResult)
		{
			if(pagedSearchResult == null)
			{
				return null;
			}

			return new PagedSearchResultActivityFeed
			{
				ContinuationToken = pagedSearchResult.ContinuationToken,
				CustomaPagingContinuationCode = pagedSearchResult.CustomaPagingContinuationCode,
				ResultSkippedCount = pagedSearchResult.ResultSkippedCount,
				ResultTopCount = pagedSearchResult.ResultTopCount,
				TotalRecordCount = pagedSearchResult.TotalRecordCount,
				DataList = ConvertFeed(pagedSearchResult.DataList)
			};
		}

		/// <summary>
		/// The result is never null. A null or empty input gives an empty list, while a page built
		/// through the constructor can still hold a null DataList.
		/// </summary>
		private static IList<ActivityFeed> ConvertFeed(IList<ActivityFeedSearchModel> feedSearchModels)
		{
			var resultList = new List<ActivityFeed>();

			if (feedSearchModels != null && feedSearchModels.Any())
			{
				foreach (var feedSearchModel in feedSearchModels)
				{
					resultList.Add(ActivityFeed.Create(feedSearchModel));
				}
			}

			return resultList;
		}

		public int Top
		{
			// A missing ResultTopCount reads as 0. Setting Top always stores a non-null count.
			get => ResultTopCount ?? 0;
			set => ResultTopCount = value;
		}

		public int Skip
		{
			get => ResultSkippedCount ?? 0;
			set => ResultSkippedCount = value;
		}

		public IList<ActivityFeed> GetDataList()
		{
			// Returns the stored list itself, so a null DataList comes back as null.
			return DataList;
		}

		public PagedSearchResultActivityFeed(
			string continuationToken = null,
			string customaPagingContinuationCode = null,
			int? resultTopCount = null,
			int? resultSkippedCount = null,
			long? totalRecordCount = null,
			IList<ActivityFeed> dataList = null)
		{
			ContinuationToken = continuationToken;
			CustomaPagingContinuationCode = customaPagingContinuationCode;
			ResultTopCount = resultTopCount;
			ResultSkippedCount = resultSkippedCount;
			TotalRecordCount = totalRecordCount;
			DataList = dataList;
        }

        public PagedSearchResultActivityFeed()
		{
		}

        //Give feedback for search query
        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        /// <summary>
        /// This value is carried from the search model unchanged and is not interpreted anywhere
        /// here.
        /// </summary>
        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        ///     Number of requested result in the query
        /// </summary>
        [JsonProperty(PropertyName = "ResultTopCount")]
        public int? ResultTopCount { get; set; }

        /// <summary>
        ///     How many results has been skipped from the query
        /// </summary>
        [JsonProperty(PropertyName = "ResultSkippedCount")]
        public int? ResultSkippedCount { get; set; }

        [JsonProperty(PropertyName = "TotalRecordCount")]
        public long? TotalRecordCount { get; set; }

        [JsonProperty(PropertyName = "DataList")]
        public IList<ActivityFeed> DataList { get; set; }
	}
}
