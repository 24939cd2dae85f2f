/*
 * Carries a list of user strings with a nullable total. TotalRecord is set on its own and may
 * differ from UserList.Count, because nothing here derives it from the list.
 */
namespace Soap.Models
{
	using System.Collections.Generic;
	using Newtonsoft.Json;

	public class CompanyUsersList
	{
		public CompanyUsersList () { }

		public CompanyUsersList (IList<string> userList = null, int? totalRecord = null)
		{
			this.UserList = userList;
			this.TotalRecord = totalRecord;
		}


		[JsonProperty (PropertyName = "UserList")]
		public IList<string> UserList { get; set; }

		/// <summary>
		/// UI USE ONLY
		/// </summary>
		[JsonProperty (PropertyName = "TotalRecord")]
		public int? TotalRecord { get; set; }
	}
}
