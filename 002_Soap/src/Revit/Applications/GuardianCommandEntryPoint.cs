using Autodesk.Revit.UI;

namespace Soap.Revit.Applications
{
    /// <summary>
    /// The Revit command that last entered through Guardian's command binding. A cancelled delete
    /// does not clear it by itself, so the binding resets it together with the command monitor.
    /// </summary>
    public class GuardianCommandEntryPoint
    {
        public static GuardianCommandEntryPoint Instance { get; } = new GuardianCommandEntryPoint();

        public RevitCommandId CommandId { get; set; }

        public void Reset()
        {
            CommandId = null;
        }
    }
}
