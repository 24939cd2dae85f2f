/*
 * Message dialog kinds; None is first, so it is the default 0.
 */
namespace Soap.Messaging;

public enum MessageDialogType
{
    None,
    Company,
    Project,
    ProjectGroup
};
