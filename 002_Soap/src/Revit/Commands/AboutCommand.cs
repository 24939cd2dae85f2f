/*
 * Revit command that shows the About dialog modally and reports success to Revit, sending any
 * exception to the shared exception dialog instead.
 */
namespace Soap.Revit.Commands
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using System;
    using Soap.Utils;
    using Soap.About;

    [Transaction(TransactionMode.Manual)]
    public class AboutCommand : IExternalCommand
    {
        public Result Execute(
            ExternalCommandData commandData,
            ref string message,
            ElementSet elements)
        {
            try
            {
                var aboutView = new AboutView();
                aboutView.ShowDialog();

            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }

            // Succeeded is returned even after a caught exception, so Revit never shows its own
            // failure message for this command.
            return Result.Succeeded;
        }
    }
}
