using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Soap.MVVM.AyncCommand
{
    /// <summary>
    /// Base of the awaitable commands: Execute starts ExecuteAsync, and CanExecuteChanged follows
    /// CommandManager.RequerySuggested.
    /// </summary>
    public abstract class AsyncCommandBase : IAsyncCommand
    {
        public abstract bool CanExecute(object parameter);

        public abstract Task ExecuteAsync(object parameter);

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        protected void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
