namespace Torbedex
{
    /// <summary>
    /// Names of the RelationDetail properties whose changes RelationDetail raises.
    /// </summary>
    internal static class CoreMethods
    {
        public const string IsPresent = nameof(IsPresent);
        public const string IsApplied = nameof(IsApplied);
        public const string IsBucketable = nameof(IsBucketable);
        public const string IsUsageValidForBucketing = nameof(IsUsageValidForBucketing);
        public const string IsInvalidEntry = nameof(IsInvalidEntry);
        public const string IsPassedByRules = nameof(IsPassedByRules);
        public const string PassedByDeleteAndCheck = nameof(PassedByDeleteAndCheck);
        public const string IsPassedByGetDependentElementsMethod = nameof(IsPassedByGetDependentElementsMethod);
        public const string IsReplacable = nameof(IsReplacable);
        public const string IsReplacable_Uncategoried = nameof(IsReplacable_Uncategoried);
        public const string IsReplacable_MappingDependent_BothInSameFamily = nameof(IsReplacable_MappingDependent_BothInSameFamily);
    }
}
