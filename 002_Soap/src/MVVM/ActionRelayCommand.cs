/*
 * Wraps a parameterless action and an optional guard delegate as a WPF ICommand, ignoring the
 * command parameter; CanExecuteChanged is tied to CommandManager's requery event, so enablement is
 * re-checked whenever WPF requeries or InvalidateRequerySuggested is called.
 */
using System;
using System.Windows.Input;
using TelriLio.Fody;
using Soap.Utils;

namespace Soap.MVVM
{
    public class ActionRelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [MethodCall(AttributeExclude = true)]
        public ActionRelayCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        [MethodCall(AttributeExclude = true)]
        public ActionRelayCommand(Action execute) : this(execute, null) { }

        [MethodCall(AttributeExclude = true)]
        public bool CanExecute(object parameter)
        {
            try
            {
                // A null guard means the command is always executable, while a guard that throws
                // yields false instead of propagating.
                return canExecute?.Invoke() ?? true;
            }
            catch
            {
                return false;
            }
        }

        public void Execute(object parameter)
        {
            try
            {
                execute?.Invoke();
            }
            catch (Exception ex)
            {
                // Exceptions from the action go to this dialog helper rather than reaching the
                // caller.
                StringUtils.ShowGuardianExceptionDialog(ex, null);
            }
        }

        public void InvalidateRequerySuggested()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
