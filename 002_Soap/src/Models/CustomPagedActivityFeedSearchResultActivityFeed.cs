/*
 * Wraps a list of ActivityFeed items under the DataList key; unlike the changeset search result,
 * it carries no total or paging counts.
 */
namespace Soap.Models
{
	using System.Collections.Generic;
	using Newtonsoft.Json;

	public class CustomPagedActivityFeedSearchResultActivityFeed
	{
		public CustomPagedActivityFeedSearchResultActivityFeed ()
		{ }

		public CustomPagedActivityFeedSearchResultActivityFeed (IList<ActivityFeed> dataList = null)
		{
			this.DataList = dataList;
		}

		[JsonProperty (PropertyName = "DataList")]
		public IList<ActivityFeed> DataList { get; set; }
	}
}
