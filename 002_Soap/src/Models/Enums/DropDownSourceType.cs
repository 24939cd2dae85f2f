/*
 * Two drop-down source kinds, IntList 0 and StringList 1; an unset field reads as IntList.
 */
namespace Soap.Models.Enums;

public enum DropDownSourceType
{
    IntList = 0,

    StringList = 1
}
