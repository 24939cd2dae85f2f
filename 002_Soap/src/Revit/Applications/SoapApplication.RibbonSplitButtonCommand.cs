using Autodesk.Revit.UI;
using Soap.Revit.Commands;

namespace Soap.Revit.Applications
{
    public partial class SoapApplication : IExternalApplication
    {
        /// <summary>
        /// The ribbon entry last clicked; RibbonSplitButtonCommandBindingExternalEvent reads it when
        /// it runs and opens the matching tool.
        /// </summary>
        public static GuardianRibbonButtonCommandType RibbonSplitButtonCommandName { get; set; }
    }
}
