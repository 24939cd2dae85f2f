namespace Soap.Context
{
    /// <summary>
    /// Why an element changed while mappings were processed; the value is the change type the
    /// change record stores (2 deleted, 3 modified).
    /// </summary>
    public enum EGscElementChangeContext
    {
        /// <summary>
        /// Merged into an existing property, or deleted when the mapping has no destination.
        /// </summary>
        MappedToExistingAndOrEmptyCandidate = 2,

        /// <summary>
        /// Kept and renamed to the mapping destination's name.
        /// </summary>
        IdentifiedToOpenCandidateAsRename = 3
    }
}
