namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.ProtectedFamilies;

    /// <summary>
    /// Opens the mirror protection settings for the active document; nothing opens without a licence or an active document.
    /// </summary>
    public class ProtectedMirrorSettingsCommand
    {
        public static void ExecuteProtectedSettingsCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProtectedMirrorSettingsCommand) + "." + nameof(ExecuteProtectedSettingsCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new ProtectedFamiliesView(null);
                var viewModel = new ProtectedFamiliesViewModel(document, forMirrorProtection: true);
                viewModel.AssociatedWindow = view;
                view.DataContext = viewModel;
                view.ShowDialog();
                view.DataContext = null;
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex, document);
            }
        }
    }
}
