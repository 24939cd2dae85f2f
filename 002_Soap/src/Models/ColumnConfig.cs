/*
 * Builds lists of column settings, each holding just a column name taken from plain names or from
 * the MemberPath of saved column profiles. The factories return a new list, empty when their input
 * is null or empty. A name change raises a property-changed notification, and the name serializes
 * to JSON as ColumnName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soap.CompanySettings;
using Soap.CompanySettings.ProjectsFeed;
using Soap.MVVM;
using Newtonsoft.Json;

namespace Soap.Models
{
	[Serializable]
	public class ColumnConfig : NotifyPropertyBase
	{

		/// <summary>
		/// The initializer runs the setter, so a new object raises one notification unless the name
		/// is null.
		/// </summary>
		private static ColumnConfig Create(string columnName)
		{

			return new ColumnConfig
			{
				ColumnName = columnName
			};
		}

		public static List<ColumnConfig> Create(List<string> columnNames)
		{
			var defaultColumns = new List<ColumnConfig>();
			if (columnNames != null && columnNames.Any())
			{
				columnNames.ForEach(colName =>
				{
					defaultColumns.Add(ColumnConfig.Create(colName));
				});
			}
			return defaultColumns;
		}

		/// <summary>
		/// Input order and duplicates are kept.
		/// </summary>
		public static List<ColumnConfig> Create(List<ColumnProfile> savedColumnProfiles)
		{
			var columns = new List<ColumnConfig>();
			if (savedColumnProfiles != null && savedColumnProfiles.Any())
			{
				columns = new List<ColumnConfig>();
				foreach (var columnProfile in savedColumnProfiles)
				{
					var column = new ColumnConfig
					{
						ColumnName = columnProfile.MemberPath
					};
					columns.Add(column);
				}
			}
			return columns;
		}

		#region Properties/Indexers

		private string _columnName;

		public ColumnConfig()
		{
		}

		public ColumnConfig(string columnName = null)
		{
			ColumnName = columnName;
		}

		[JsonProperty(PropertyName = "ColumnName")]
		public string ColumnName
		{
			get { return _columnName; }
			set
			{
				// The comparison is ordinal and case-sensitive: "Name" to "name" notifies, while
				// reassigning the same text, or null over null, returns silently.
				if (String.Equals(_columnName, value, StringComparison.Ordinal))
					return;

				_columnName = value;
				NotifyPropertyChanged(nameof(ColumnName));
			}
		}

		#endregion //Properties/Indexers
	}
}
