/*
 * An ICommand that can also be executed and awaited as a Task.
 */
using System.Windows.Input;

namespace Soap.MVVM.AyncCommand;

public interface IAsyncCommand : ICommand
{
    Task ExecuteAsync(object parameter);
}
