namespace Soap.Revit.Commands
{
    using System;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using Soap.Tools.ParameterPrompt;

    /// <summary>
    /// Opens the parameter prompt selection for the active document; nothing opens without a licence or an active document.
    /// </summary>
    public class ParameterPromptSettingsCommand
    {
        public static void ExecuteParameterPromptSettingsCommand(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ParameterPromptSettingsCommand) + "." + nameof(ExecuteParameterPromptSettingsCommand) + "()", ot);
                return;
            }
            Document document = app?.ActiveUIDocument_safe()?.Document;
            if (document == null)
            {
                return;
            }
            try
            {
                var view = new ParameterSelectionView(null);
                using (var viewModel = new ParameterSelectionViewModel(document))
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
