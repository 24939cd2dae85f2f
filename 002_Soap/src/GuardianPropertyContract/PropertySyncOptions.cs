/*
 * Carries the boolean choices that steer one property sync operation.
 */
using System;

namespace Soap.GuardianPropertyContract
{
    /// <summary>
    /// The attribute allows formatter-based serialization. Every flag defaults to false.
    /// </summary>
    [Serializable]
    public class PropertySyncOptions
    {
        public bool ArePrimaryAndToSyncIdentical { get; set; }
        public bool ModifyName { get; set; }
        public bool ModifyContent { get; set; }
        public bool TakePrimary { get; set; }
        public bool TakeSecondary { get; set; }
        public bool LinkProperties { get; set; }
        public bool RenameAsOneTimeMapping { get; set; }
        public bool ShowReviewChanges { get; set; }
        public bool SkipIfMappingConflict { get; set; }
        public bool AssignSyncToNewAssociatedProperty { get; set; }
    }
}
