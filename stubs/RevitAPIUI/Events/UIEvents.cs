// Stand-in for the event arguments of Revit's RevitAPIUI.dll (Autodesk.Revit.UI.Events:
// BeforeExecutedEventArgs, ExecutedEventArgs, DialogBoxShowingEventArgs,
// TaskDialogShowingEventArgs, ViewActivatedEventArgs, DisplayingOptionsDialogEventArgs).
using System;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Events
{
    public class BeforeExecutedEventArgs : EventArgs
    {
        public BeforeExecutedEventArgs(Document activeDocument, RevitCommandId commandId)
        {
            ActiveDocument = activeDocument;
            CommandId = commandId;
        }

        public Document ActiveDocument { get; }
        public RevitCommandId CommandId { get; }
        public bool Cancellable => true;
        public bool Cancel { get; set; }
    }

    public class ExecutedEventArgs : EventArgs
    {
        public ExecutedEventArgs(Document activeDocument, RevitCommandId commandId)
        {
            ActiveDocument = activeDocument;
            CommandId = commandId;
        }

        public Document ActiveDocument { get; }
        public RevitCommandId CommandId { get; }
    }

    public class DialogBoxShowingEventArgs : EventArgs
    {
        public DialogBoxShowingEventArgs(string dialogId) { DialogId = dialogId; }

        public string DialogId { get; }

        /// <summary>The result the dialog is closed with instead of being shown; 0 while not overridden.</summary>
        internal int OverriddenResult { get; private set; }

        public bool OverrideResult(int resultCode)
        {
            OverriddenResult = resultCode;
            return true;
        }
    }

    public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
    {
        public TaskDialogShowingEventArgs(string dialogId, string message) : base(dialogId) { Message = message; }

        public string Message { get; }
    }

    public class ViewActivatedEventArgs : EventArgs
    {
        public Document Document { get; }
        public View CurrentActiveView { get; }
        public View PreviousActiveView { get; }
    }

    public class DisplayingOptionsDialogEventArgs : EventArgs
    {
    }
}
