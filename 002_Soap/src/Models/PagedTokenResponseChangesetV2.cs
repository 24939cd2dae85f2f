/*
 * Holds one page of version-2 changesets behind the paged-data interface, which exposes its items
 * as IChangeset. Create copies the continuation token and continuation code from a search model
 * and converts each item with ChangesetV2.Create. Top, Skip and TotalRecordCount are not filled
 * from the model, so they stay 0, 0 and null.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.GuardianPropertyContract;
using Soap.MVVM;

namespace Soap.Models
{
    public class PagedTokenResponseChangesetV2 : IPagedDataResponse<IChangeset>
	{
        //Give feedback for search query
        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        /// <summary>
        ///     Feedbacka bout the code how many items are displayed on the server. Currently not needed for evaluation on the
        ///     client
        /// </summary>
        public int Top { get; set; }
        public int Skip { get; set; }
        public long? TotalRecordCount { get; set; }

        [JsonProperty(PropertyName = nameof(DataList))]
        public IList<ChangesetV2> DataList { get; set; }

        public IList<IChangeset> GetDataList()
        {
            // Builds a new list on each call, upcasting every element. A null DataList gives null
            // instead of an empty list.
            return DataList
                ?.Select(x => (IChangeset) x)
                .ToList();
        }

        public static PagedTokenResponseChangesetV2 Create(PagedTokenResponseChangesetV2SearchModel pagedSearchResult)
		{
			// A null search model gives a null page.
			if(pagedSearchResult == null)
			{
				return null;
			}

			return new PagedTokenResponseChangesetV2
			{
				ContinuationToken = pagedSearchResult.ContinuationToken,
				CustomaPagingContinuationCode = pagedSearchResult.CustomaPagingContinuationCode,
				DataList = ConvertFeed(pagedSearchResult.DataList)
			};
		}

		/// <summary>
		/// A null or empty input gives an empty list, so a page built through Create never has a
		/// null DataList.
		/// </summary>
		private static IList<ChangesetV2> ConvertFeed(IList<ChangesetV2SearchModel> changeSetV2SearchModels)
		{
			var resultList = new List<ChangesetV2>();

			if (changeSetV2SearchModels != null && changeSetV2SearchModels.Any())
			{
				foreach (var feedSearchModel in changeSetV2SearchModels)
				{
					resultList.Add(ChangesetV2.Create(feedSearchModel));
				}
			}

			return resultList;
		}

		public PagedTokenResponseChangesetV2(
			string continuationToken = null,
			string customaPagingContinuationCode = null, 
			IList<ChangesetV2> dataList = null)
		{
			ContinuationToken = continuationToken;
			CustomaPagingContinuationCode = customaPagingContinuationCode;
            DataList = dataList;
		}

		public PagedTokenResponseChangesetV2()
        {
        }


    }
}
