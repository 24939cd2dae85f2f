namespace Soap.Revit.Commands
{
    using System;
    using System.Windows.Input;
    using Autodesk.Windows;
    using Soap.Extensions;
    using Soap.Revit.Applications;
    using Soap.Utils;

    /// <summary>
    /// Handles a click on a Guardian ribbon split-button entry: the entry's command type is stored
    /// on SoapApplication and the split-button external event is raised, which opens the tool in
    /// Revit's API context.
    /// </summary>
    public class RibbonSplitButtonCommandHandler : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The ribbon hands over the clicked item; its CommandParameter holds the entry's options.
        /// </summary>
        public void Execute(object parameter)
        {
            var options = (parameter as RibbonCommandItem)?.CommandParameter as RibbonButtonCommandParameterOptions
                          ?? parameter as RibbonButtonCommandParameterOptions;
            if (options == null)
            {
                return;
            }
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(RibbonSplitButtonCommandHandler) + "." + nameof(Execute) + "()", OperationTracker.NewEntry());
                return;
            }
            SoapApplication.RibbonSplitButtonCommandName = options.RibbonSplitButtonCommandType;
            SoapApplication.RibbonSplitButtonCommandBindingExternalEvent.CheckAndRaise();
        }

        /// <summary>
        /// Tells the ribbon to ask CanExecute again.
        /// </summary>
        public void InvalidateRequerySuggested()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
