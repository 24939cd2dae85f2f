using Autodesk.Revit.DB;
using Soap.Utils;
using System.Collections.Generic;

namespace Soap.Revit.Applications
{
	public partial class GuardianCommandIntervention
	{
		public partial class CommandBindingIntervention
		{
			/// <summary>
			/// The names of the categories whose selected elements are groups: the members of such a
			/// selected group are not offered as dependents to delete.
			/// </summary>
			private static IEnumerable<string> HostingExclusionCategories => new[]
			{
				RevitUtils.GetCategoryName((long)BuiltInCategory.OST_IOSModelGroups),
				RevitUtils.GetCategoryName((long)BuiltInCategory.OST_IOSDetailGroups)
			};
		}
	}
}
