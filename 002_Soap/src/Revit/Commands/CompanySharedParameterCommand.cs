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
    /// Opens the company shared parameters for the active document; nothing opens without a licence or an active document.
    /// </summary>
    public class CompanySharedParameterCommand
    {
        public static void ExecuteCompanySharedParameterCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(CompanySharedParameterCommand) + "." + nameof(ExecuteCompanySharedParameterCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new CloudSharedParametersView(null, document.IsFamilyDocument);
                using (var viewModel = CloudSharedParametersViewModel.Create(document, view))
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
