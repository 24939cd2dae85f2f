namespace Soap.Revit.Commands
{
    using System;
    using System.Windows.Input;
    using Autodesk.Windows;
    using Soap.ProjectCentral;
    using Soap.Revit.Applications;

    /// <summary>
    /// Handles the project central ribbon toggle: closes the window when it is open, otherwise
    /// opens it, and brings the toggle in line with the window afterwards.
    /// </summary>
    public class ProjectCentralCommandHandler : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            var options = (parameter as RibbonCommandItem)?.CommandParameter as AdWindowsCommandParameterOptions
                          ?? parameter as AdWindowsCommandParameterOptions;
            if (ProjectCentralViewModel.IsProjectInsightOpen)
            {
                ProjectCentralViewModel.Instance.AssociatedWindow.GetWindow()?.Close();
                SoapApplication.RefreshProjectCentralState();
            }
            else if (options?.uIApplication != null)
            {
                ProjectCentralCommand.ExecuteProjectCentralCommand(options.uIApplication, true);
                if (ProjectCentralViewModel.IsProjectInsightOpen)
                    ProjectCentralViewModel.Instance.ChangeDocumentAsync(options.uIApplication.ActiveUIDocument?.Document);
            }
            else
            {
                SoapApplication.RefreshProjectCentralState();
            }
        }
    }
}
