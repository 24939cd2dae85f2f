namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.ProtectedViewFilters;

    /// <summary>
    /// Opens the view filter protection settings for the active document; nothing opens without a licence or an active document.
    /// </summary>
    public class ProtectedViewFilterSettingsCommand
    {
        public static void ExecuteProtectedSettingsCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProtectedViewFilterSettingsCommand) + "." + nameof(ExecuteProtectedSettingsCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new ProtectedViewFiltersView(null);
                using (var viewModel = new ProtectedViewFiltersViewModel(document))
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
