// Stand-in for Autodesk.Revit.UI.TaskDialog of Revit's RevitAPIUI.dll. There is no screen to show
// it on: Show returns the result of closing the dialog.
namespace Autodesk.Revit.UI
{
    public class TaskDialog
    {
        public static TaskDialogResult Show(string title, string mainInstruction) => TaskDialogResult.Close;
    }

    public enum TaskDialogResult
    {
        Cancel = 2,
        Yes = 6,
        No = 7,
        Close = 8,
        CommandLink1 = 1001,
        CommandLink2 = 1002,
    }

    [System.Flags]
    public enum TaskDialogCommonButtons
    {
    }
}
