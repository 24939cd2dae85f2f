/*
 * Revit command whose Execute does no work and reports success, leaving the model and the UI
 * unchanged.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Soap.Revit.Commands
{
	[Transaction(TransactionMode.Manual)]
	public class AnalyticsDataCommand : IExternalCommand
	{
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			return Result.Succeeded;
		}
	}
}
