/*
 * Eight categories numbered explicitly 0 to 7, so reordering the members would not change their
 * numbers.
 */
namespace Soap.Models;

public enum ProjectGlanceDataType
{
    GroupsWithoutNames = 0,
    GroupsWithLimitedUsagae = 1,
    InPlaceFamilies = 2,
    MirroredFamilyInstances = 3,
    DuplicateFamilies = 4,
    ProtectedElementsUnpinned = 5,
    NonStandardWorkset = 6,
    MissingLinkedFile = 7,
}
