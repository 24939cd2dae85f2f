namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Revit.Applications;
    using Soap.Utils;

    /// <summary>
    /// Command of the update button that the notification manager adds when a newer Guardian is
    /// out: opens the download link the back end gave for it.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class UpdateCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var link = SoapApplication.UpdateButtonInfo?.Link;
            if (string.IsNullOrWhiteSpace(link))
            {
                return Result.Cancelled;
            }

            try
            {
                ProcessUtils.Start(link);
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }

            return Result.Succeeded;
        }
    }
}
