/*
 * Runs a parameterless task-returning delegate as a command that allows one run at a time.
 * ExecuteAsync stores the new task in Execution and raises CanExecuteChanged before and after
 * awaiting it, so CanExecute reports false while that task is unfinished. A synchronous throw or a
 * faulted task goes to the exception dialog rather than to the caller.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Soap.Utils;

namespace Soap.MVVM.AyncCommand
{
    /// <summary>
    /// The parameterless counterpart of AsyncParameterCommand: one run at a time, a fault is shown
    /// in the exception dialog.
    /// </summary>
    public class AsyncCommand<TResult> : AsyncCommandBase, INotifyPropertyChanged
    {
        private readonly Func<Task<TResult>> _command;
        private readonly Func<bool> _canExecute;
        /// <summary>
        /// Null until the first run, which CanExecute treats as idle.
        /// </summary>
        private NotifyTaskCompletion<TResult> _execution;

        public event PropertyChangedEventHandler PropertyChanged;

        public AsyncCommand(Func<Task<TResult>> command, Func<bool> canExecute = null)
        {
            _command = command;
            _canExecute = canExecute;
        }

        public NotifyTaskCompletion<TResult> Execution
        {
            get => _execution;
            private set
            {
                if (Equals(_execution, value)) return;
                _execution = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Execution)));
            }
        }

        /// <summary>
        /// The parameter is ignored, since _command takes none.
        /// </summary>
        public override async Task ExecuteAsync(object parameter)
        {
            try
            {
                Execution = new NotifyTaskCompletion<TResult>(_command());
                RaiseCanExecuteChanged();
                await Execution.TaskCompletion;
                RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                // A throw from _canExecute lands in the catch, so the command is disabled.
                return (Execution == null || Execution.IsCompleted) && (_canExecute == null || _canExecute());
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Watches a running task for the async commands: TaskCompletion ends with the task and
    /// carries its fault.
    /// </summary>
    public class NotifyTaskCompletion<TResult>
    {
        public NotifyTaskCompletion(Task<TResult> task)
        {
            Task = task;
            // Both properties hold the same task, so awaiting TaskCompletion surfaces that task's
            // fault.
            TaskCompletion = task;
        }

        public Task<TResult> Task { get; }

        public Task TaskCompletion { get; }

        public bool IsCompleted => Task.IsCompleted;
    }
}
