namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.CloudProperties;

    /// <summary>
    /// Opens the company properties for the active document; nothing opens without a licence or an active document.
    /// </summary>
    public class CompanyPropertiesCommand
    {
        public static void ExecuteCompanyPropertiesCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(CompanyPropertiesCommand) + "." + nameof(ExecuteCompanyPropertiesCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new CloudPropertiesView(null);
                using (var viewModel = new CloudPropertiesViewModel(document, view))
                {
                    viewModel.AssociatedWindow = view;
                    view.DataContext = viewModel;
                    view.ShowDialog();
                    view.DataContext = null;
                }
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex, document);
            }
        }
    }
}
