/*
 * Sorts a postable command by matching its CommandCode string exactly against two fixed lists,
 * giving two independent yes/no checks that share no state.
 */
using Soap.Models;

namespace Soap.Revit.Applications
{
    public class GuardianCommandHelper
    {
        public static bool IsCancelAndReturnableCommand(PostableCommandSettings command)
        {
            string commandCode = command.CommandCode;
            // The switch matches exactly and is case-sensitive, so only these four codes give true
            // and every other code falls to false.
            switch (commandCode)
            {
                case "ImportCAD":
                case "MirrorPickAxis":
                case "MirrorDrawAxis":
                case "Unpin":
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsMultiLevelCommand(PostableCommandSettings command)
        {
            string commandCode = command.CommandCode;
            // This check uses a different list of three codes, so a code can match one check, the
            // other, or neither.
            switch (commandCode)
            {
                case "ModelInPlace":
                case "MaskingRegion":
                case "ID_EDIT_ELEVATION_SKETCH":
                    return true;
                default:
                    return false;
            }
        }
    }
}
