/*
 * Dialog styles; None is -1, so Warning holds the default 0.
 */
namespace Soap.MessageDialogs;

public enum MessageDialogStyle
{
    None = -1,
    Warning = 0,
    Error = 1,
    Information = 2,
    Question = 3,
    Success = 4
}
