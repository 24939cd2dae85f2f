namespace Soap.Revit.Commands
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    /// <summary>
    /// Command of the hidden placeholder button of the Guardian panel; pressing it does nothing.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class DoNothingCommand : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) => Result.Succeeded;
    }
}
