using System;
using System.Windows;
using Autodesk.Revit.DB;
using Soap.MVVM;

namespace Soap.MessageDialogs
{
    /// <summary>
    /// What the exception dialog shows: the message, and the details (document and stack trace)
    /// that the copy button puts on the clipboard.
    /// </summary>
    public class GuardianExceptionDialogViewModel : ViewModelBase
    {
        public GuardianExceptionDialogViewModel(Exception exception, Document document)
        {
            Message = exception?.Message;
            ErrorDetails = (document != null ? $"{document.Title}{Environment.NewLine}" : string.Empty) + exception;
            CopyErrorDetailsCommand = new ActionRelayCommand(() => Clipboard.SetText(ErrorDetails ?? string.Empty));
        }

        public string Message { get; }

        public string ErrorDetails { get; }

        public ActionRelayCommand CopyErrorDetailsCommand { get; }
    }
}
