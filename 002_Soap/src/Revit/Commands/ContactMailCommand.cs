namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.About;
    using Soap.Utils;

    /// <summary>
    /// Shows how to contact support, as the About dialog does.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ContactMailCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                new ContactSupportView(null).ShowDialog();
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }

            return Result.Succeeded;
        }
    }
}
