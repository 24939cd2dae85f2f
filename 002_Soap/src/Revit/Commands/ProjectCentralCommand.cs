namespace Soap.Revit.Commands
{
    using Autodesk.Revit.UI;
    using Soap.ProjectCentral;
    using Soap.Revit.Applications;
    using Soap.Utils;
    using System;

    /// <summary>
    /// Opens the project central window, or brings the open one to the front.
    /// </summary>
    public class ProjectCentralCommand
    {
        /// <summary>
        /// activate is false when the window opens by itself for the first project, so it does not
        /// take the focus from Revit.
        /// </summary>
        public static void ExecuteProjectCentralCommand(UIApplication uiApplication, bool activate)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ProjectCentralCommand) + "." + nameof(ExecuteProjectCentralCommand) + "()", ot);
                return;
            }
            try
            {
                if (ProjectCentralViewModel.IsProjectInsightOpen)
                {
                    if (activate)
                    {
                        ProjectCentralViewModel.Instance.AssociatedWindow.GetWindow()?.Activate();
                    }
                    return;
                }

                var view = new ProjectCentralView(null, false) { ShowActivated = activate };
                var viewModel = new ProjectCentralViewModel(uiApplication);
                ProjectCentralViewModel.Instance = viewModel;
                view.DataContext = viewModel;
                viewModel.AssociatedWindow = view;
                view.Show();
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }
            finally
            {
                SoapApplication.RefreshProjectCentralState();
            }
        }
    }
}
