namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.ProtectedPins;

    /// <summary>
    /// Opens the protected pinned elements for the active document; nothing opens without a licence or an active document.
    /// </summary>
    public class ProtectedPinSettingCommand
    {
        public static void ExecuteProtectedPinSettingsCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProtectedPinSettingCommand) + "." + nameof(ExecuteProtectedPinSettingsCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new ProtectedPinnedElementsView(null);
                using (var viewModel = new ProtectedPinnedElementsViewModel(document, PinExtensibleStorageHelper.GetProtectedPinInfoFromDocument(document)))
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
