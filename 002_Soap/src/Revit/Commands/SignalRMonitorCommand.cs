namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.SignalR.Dev;
    using Soap.Utils;

    /// <summary>
    /// Developer tool: opens the SignalR monitor beside Revit.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class SignalRMonitorCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                SignalRMonitorViewModel.ShowMonitor();
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }

            return Result.Succeeded;
        }
    }
}
