/*
 * Runs an async delegate that takes the command parameter, and lets the UI follow both its
 * progress and whether it can run again. ExecuteAsync wraps the delegate's task in a
 * NotifyTaskCompletion held in Execution, which raises PropertyChanged when replaced. CanExecute
 * reports false while that task is unfinished or the optional predicate says no. The static Create
 * helpers adapt delegates with no result, or with a typed parameter, to the generic command.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Soap.Utils;

namespace Soap.MVVM.AyncCommand
{
	public class AsyncParameterCommand<TResult> : AsyncCommandBase, INotifyPropertyChanged
	{
		private readonly Func<object, Task<TResult>> _command;
		private readonly Func<object, bool> _canExecute;
		private NotifyTaskCompletion<TResult> _execution;

		public event PropertyChangedEventHandler PropertyChanged;

		public AsyncParameterCommand(Func<object, Task<TResult>> execute,
			Func<object, bool> canExecute = null)
		{
			_command = execute;
			_canExecute = canExecute;
		}

		public NotifyTaskCompletion<TResult> Execution
		{ get { return _execution; } private set { if (Equals(_execution, value)) return; _execution = value; OnPropertyChanged(); } }

		public override async Task ExecuteAsync(object parameter)
		{
			try
			{
				// If _command throws before returning a task, Execution keeps its old value and
				// control jumps straight to the catch block.
				Execution = new NotifyTaskCompletion<TResult>(_command(parameter));
				// CanExecute depends on Execution.IsCompleted, so it is re-raised once when the
				// task starts and again after it ends.
				RaiseCanExecuteChanged();
				await Execution.TaskCompletion;
				RaiseCanExecuteChanged();
			}
			catch (Exception ex)
			{
				// Any failure, whether thrown at once or from the awaited task, goes to this
				// dialog instead of escaping the async method.
				StringUtils.ShowGuardianExceptionDialog(ex);
			}
		}

		public override bool CanExecute(object parameter)
		{
			try
			{

				// Before the first run Execution is null, which counts as completed.
				var isExecutionCompleted = Execution == null || Execution.IsCompleted;
				var canExec = _canExecute == null || _canExecute(parameter);
				return isExecutionCompleted && canExec;
			}
			catch
			{

			}
			// A predicate that throws counts as "cannot execute".
			return false;
		}

		public event EventHandler CanExecuteChanged
		{
			// WPF re-queries CanExecute whenever CommandManager suggests it, such as after input
			// or focus changes.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		protected virtual void OnPropertyChanged(
			[System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	public static class AsyncParameterCommand
	{
		public static AsyncParameterCommand<object> Create(Func<object, Task> command, Func<object, bool> canExecute = null)
		{
			return new AsyncParameterCommand<object>(async x => { await command(x); return null; }, canExecute);
		}

		public static AsyncParameterCommand<TParam> Create<TParam>(Func<TParam, Task> command, Func<TParam, bool> canExecute = null)
		{
			// The object parameter is cast to TParam in both delegates. In CanExecute a failed
			// cast gives false; in execution it faults the task, which ExecuteAsync catches.
			return new AsyncParameterCommand<TParam>(
				async t => { await command((TParam)t); return default(TParam); },
				x => canExecute == null || canExecute((TParam)x));
		}
	}
}
