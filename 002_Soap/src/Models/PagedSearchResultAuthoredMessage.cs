using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Soap.MVVM;

// ReSharper disable VirtualMemberCallInConstructor
// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace
// ReSharper disable RedundantNameQualifier

#pragma warning disable 108 // Disable "CS0108 member hides inherited member; missing new keyword"
#pragma warning disable 114 // Disable "CS0114 member hides inherited member; missing override keyword"
#pragma warning disable 467 // Disable "CS0467 Ambiguity between method ..."
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."

namespace Soap.Models {
	/// <summary>
	/// PagedSearchResultAuthoredMessage
	/// </summary>
	public class PagedSearchResultAuthoredMessage : IPagedDataResponse<AuthoredMessage> {
		/// <summary>
		/// Gets or Sets Top
		/// </summary>
		public int Top { get; set; }

		/// <summary>
		/// Gets or Sets Skip
		/// </summary>
		public int Skip { get; set; }

		/// <summary>
		/// GetDataList
		/// </summary>
		/// <returns>IList</returns>
		public IList<AuthoredMessage> GetDataList() {
			// Returns the same list instance the DataList property holds, not a copy, so callers
			// that modify it also change this response. It is null when the parameterless
			// constructor was used and no JSON or setter assigned DataList.
			return this.DataList;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PagedSearchResultAuthoredMessage" /> class.
		/// </summary>
		public PagedSearchResultAuthoredMessage() {
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PagedSearchResultAuthoredMessage" /> class.
		/// </summary>
		/// <param name="continuationToken">continuationToken.</param><param name="customaPagingContinuationCode">customaPagingContinuationCode.</param><param name="resultTopCount">resultTopCount.</param><param name="resultSkippedCount">resultSkippedCount.</param><param name="totalRecordCount">totalRecordCount.</param><param name="totalDefaultFilteredRecords">totalDefaultFilteredRecords.</param><param name="dataList">dataList.</param>
		public PagedSearchResultAuthoredMessage(string continuationToken = default(string), string customaPagingContinuationCode = default(string), int? resultTopCount = default(int? ), int? resultSkippedCount = default(int? ), long? totalRecordCount = default(long? ), long? totalDefaultFilteredRecords = default(long? ), IList<AuthoredMessage> dataList = default(IList<AuthoredMessage>)) {
            // Every argument is assigned as given, with no validation or defaulting. Omitted
            // optional arguments leave their property null, which Newtonsoft.Json writes as an
            // explicit null unless the serializer settings ignore nulls.
            this.ContinuationToken = continuationToken;
            this.CustomaPagingContinuationCode = customaPagingContinuationCode;
            // ResultTopCount and ResultSkippedCount are set here, but Top and Skip are separate
            // properties that this constructor never touches, so they stay 0. Top and Skip have no
            // JsonProperty attribute and are serialized under their own names, independent of
            // these values.
            this.ResultTopCount = resultTopCount;
            this.ResultSkippedCount = resultSkippedCount;
            // Total counts are long rather than int, so a total above int.MaxValue (2147483647) is
            // stored without overflow. A null total means the count was not supplied, which is
            // different from a count of 0.
            this.TotalRecordCount = totalRecordCount;
            this.TotalDefaultFilteredRecords = totalDefaultFilteredRecords;
            this.DataList = dataList;
        }
        
		/// <summary>
		/// Gets or Sets ContinuationToken
		/// </summary>
		[JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

		/// <summary>
		/// Gets or Sets CustomaPagingContinuationCode
		/// </summary>
		[JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

		/// <summary>
		/// Gets or Sets ResultTopCount
		/// </summary>
		[JsonProperty(PropertyName = "ResultTopCount")]
        public int? ResultTopCount { get; set; }

		/// <summary>
		/// Gets or Sets ResultSkippedCount
		/// </summary>
		[JsonProperty(PropertyName = "ResultSkippedCount")]
        public int? ResultSkippedCount { get; set; }

		/// <summary>
		/// Gets or Sets TotalRecordCount
		/// </summary>
		[JsonProperty(PropertyName = "TotalRecordCount")]
        public long? TotalRecordCount { get; set; }

		/// <summary>
		/// Gets or Sets TotalDefaultFilteredRecords
		/// </summary>
		[JsonProperty(PropertyName = "TotalDefaultFilteredRecords")]
        public long? TotalDefaultFilteredRecords { get; set; }

		/// <summary>
		/// Gets or Sets DataList
		/// </summary>
		[JsonProperty(PropertyName = "DataList")]
        public IList<AuthoredMessage> DataList { get; set; }
	}
}
