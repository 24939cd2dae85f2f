/*
 * Wraps a delegate that takes a parameter, plus an optional predicate, as a WPF ICommand.
 * CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF decides when to query
 * the predicate again and the class never raises the event itself.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Input;
using Soap.Windows;
using Soap.Windows.Win32;
using Soap.Utils;


namespace Soap.MVVM
{
    public class ActionRelayParameterCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
        public ActionRelayParameterCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }
        public ActionRelayParameterCommand(Action<object> execute) : this(execute, null) { }
        public bool CanExecute(object? parameter)
        {
            // A null predicate means the command is always enabled, and a predicate that throws
            // yields false, which disables the command without letting the exception escape.
            try { return canExecute == null ? true : canExecute(parameter); } catch { return false; }
        }
        public void Execute(object? parameter)
        {
            if (execute != null)
            {
                try
                {
                    execute(parameter);
                }
                catch (Exception ex)
                {
                    // Any exception from the action is caught here and passed to
                    // ShowGuardianExceptionDialog, so it never reaches the caller of Execute.
                    ex.ShowGuardianExceptionDialog();
                }
            }
        }
    }
}
