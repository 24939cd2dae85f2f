using Autodesk.Revit.UI;

namespace Soap.Revit.Commands
{
    /// <summary>
    /// The command parameter an AdWindows ribbon item carries: the UIApplication, set once the
    /// application is initialized, that the item's handler runs its command with.
    /// </summary>
    public class AdWindowsCommandParameterOptions
    {
        public UIApplication uIApplication { get; set; }
    }

    /// <summary>
    /// The command parameter of a ribbon split-button entry: which Guardian command the entry runs.
    /// </summary>
    public class RibbonButtonCommandParameterOptions : AdWindowsCommandParameterOptions
    {
        public GuardianRibbonButtonCommandType RibbonSplitButtonCommandType { get; set; }
    }
}
