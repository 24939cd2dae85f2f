/*
 * Feature sets for nested conditions, numbered from 1 to 13; no member is 0, so
 * default(NestedConditionFeatureSetTypes) has no name.
 */
namespace Soap.NestedCondition
{
    public enum NestedConditionFeatureSetTypes
    {
        FileRegistration = 1,
        HideElementInView = 2,
        MirrorProtection = 3,
        EditFamilyProtection = 4,
        FamilyLibraryProtection = 5,
        GroupingProtection = 6,
        CopyingOrArrayingProtection = 7,
        DeleteProtection = 8,
        DeleteProtectionExceptDeleteOther = 9,
        DeleteProtectionOnlyDeleteOther = 10,
        FamilyTypeProtection = 11,
        ViewTemplateProtection = 12,
        ViewFilterProtection = 13
    }
}
