namespace Soap.NewDocLoader.Explorer
{
    // The persistent working sets a GuardianPropertyManager holds (Comparative, MappingActs,
    // DuplicateDetectionSummary). Nothing fills or reads them yet, so they carry no members.

    /// <summary>
    /// Working set of the comparison of the manager's properties.
    /// </summary>
    public class ComparativeViewModel
    {
    }

    /// <summary>
    /// One mapping carried out on the manager's properties.
    /// </summary>
    public class MappingAct
    {
    }

    /// <summary>
    /// Summary of the duplicates detected among the manager's properties.
    /// </summary>
    public class DuplicateDetectionSummary
    {
    }
}
