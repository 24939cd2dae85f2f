namespace Soap.Context
{
    /// <summary>
    /// Change type (ChTy) recorded for a processed property: 2 when it was merged into an existing
    /// property and deleted, 3 when it was only renamed; the same numbers
    /// GuardianCloudProcessingManager writes.
    /// </summary>
    public enum EGscElementChangeContext
    {
        MappedToExistingAndOrEmptyCandidate = 2,
        IdentifiedToOpenCandidateAsRename = 3
    }
}
