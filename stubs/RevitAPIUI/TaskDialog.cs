// Stand-in for Autodesk.Revit.UI.TaskDialog of Revit's RevitAPIUI.dll. There is no screen to show
// it on: Show returns the result of closing the dialog; what a dialog is given to show is kept.
namespace Autodesk.Revit.UI
{
    public class TaskDialog
    {
        private readonly System.Collections.Generic.Dictionary<TaskDialogCommandLinkId, string> commandLinks = new System.Collections.Generic.Dictionary<TaskDialogCommandLinkId, string>();

        public TaskDialog(string title) { Title = title; }

        public string Title { get; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent, string supportingText) => commandLinks[id] = mainContent;

        public TaskDialogResult Show() => TaskDialogResult.Close;
    }

    public enum TaskDialogCommandLinkId
    {
        CommandLink1 = 1001,
        CommandLink2 = 1002,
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
        Cancel = 8,
    }
}
