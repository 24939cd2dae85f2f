/*
 * Queries and runs the command of an ICommandSource the same way in both helpers. When
 * CommandParameter is null the source object is passed as the parameter, and routed commands get a
 * target that falls back to the source as an IInputElement.
 */
using System.Security;
using System.Windows;
using System.Windows.Input;

namespace Soap.CustomControls
{
    internal static class CommandHelpers
    {
        internal static bool CanExecuteCommandSource(ICommandSource commandSource)
        {
            var command = commandSource.Command;
            if (command == null)
            {
                return false;
            }
            // With no CommandParameter set, the command receives the source object itself as its
            // parameter.
            var parameter = commandSource.CommandParameter ?? commandSource;
            if (command is RoutedCommand routed)
            {
                // The target stays null when CommandTarget is unset and the source is not an
                // IInputElement.
                var target = commandSource.CommandTarget ?? commandSource as IInputElement;
                return routed.CanExecute(parameter, target);
            }
            return command.CanExecute(parameter);
        }

        [SecurityCritical, SecuritySafeCritical]
        internal static void ExecuteCommandSource(ICommandSource commandSource)
        {
            CriticalExecuteCommandSource(commandSource);
        }

        [SecurityCritical]
        internal static void CriticalExecuteCommandSource(ICommandSource commandSource)
        {
            var command = commandSource.Command;
            if (command == null)
            {
                return;
            }
            var parameter = commandSource.CommandParameter ?? commandSource;
            if (command is RoutedCommand routed)
            {
                var target = commandSource.CommandTarget ?? commandSource as IInputElement;
                // CanExecute is checked before Execute, so a command that cannot run is skipped
                // rather than invoked.
                if (routed.CanExecute(parameter, target))
                {
                    routed.Execute(parameter, target);
                }
            }
            else if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
