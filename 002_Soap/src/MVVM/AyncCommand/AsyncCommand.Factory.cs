/*
 * Builds AsyncCommand instances from plain delegates. The two non-generic overloads wrap a
 * Func<Task> in a lambda that awaits it and then returns null, so a command with no result still
 * fits AsyncCommand<object>. The generic overloads pass the delegate and optional canExecute
 * straight to the constructor.
 */
using System;
using System.Threading.Tasks;

namespace Soap.MVVM.AyncCommand
{
    public static class AsyncCommand
    {
        public static AsyncCommand<object> Create(Func<Task> command)
        {
            return new AsyncCommand<object>(async () =>
            {
                await command();
                // The null is the command's result, since there is no real value to report.
                return null;
            });
        }

        public static AsyncCommand<object> Create(Func<Task> command, Func<bool> canExecute)
        {
            return new AsyncCommand<object>(async () =>
            {
                await command();
                return null;
            }, canExecute);
        }

        public static AsyncCommand<TResult> Create<TResult>(Func<Task<TResult>> command)
        {
            return new AsyncCommand<TResult>(command);
        }

        public static AsyncCommand<TResult> Create<TResult>(Func<Task<TResult>> command, Func<bool> canExecute)
        {
            return new AsyncCommand<TResult>(command, canExecute);
        }
    }
}
