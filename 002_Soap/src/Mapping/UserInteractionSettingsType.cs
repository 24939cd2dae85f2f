/*
 * Explicitly numbered with gaps from 0 to 26; unnamed values such as 5 to 7 have no member.
 */
namespace Soap.Mapping;

public enum UserInteractionSettingsType
{
    Command = 0,
    Warning = 1,
    CopyInPlace = 2,
    DeleteDependents = 3,
    EditFamily = 4,
    MirrorFamily = 8,
    Group = 13,
    HideElementsInView = 14,
    FamilyLibrary = 15,
    FamilyType = 25,
    ViewTemplate = 26
}
