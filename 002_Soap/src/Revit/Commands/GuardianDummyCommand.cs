namespace Soap.Revit.Commands
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Command handler of a Guardian ribbon button that has nothing to run (a disabled or
    /// placeholder entry): a click does nothing.
    /// </summary>
    public class GuardianDummyCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
        }
    }
}
