namespace Soap.Models;
/// <summary>
/// Spaced by ten, so ordered comparisons hold and new levels can go between: IsApplied (20) &gt;
/// IsPresent (10) &gt; None.
/// </summary>
public enum FamilyUsageLevel
{
    None = 0,
    /// <summary>
    /// The family is present in the project and
    /// - for normal families: it may be used - or may not (for example, rarely used families in project or linked projects)
    /// - for system families: it is used by definition (overload)
    /// </summary>
    IsPresent = 10,
    /// <summary>
    /// applies only to FamilyInstances: The family instance is used in the project.
    /// </summary>
    IsApplied = 20,

    InFamily = IsPresent,
    ByUsage = IsApplied,
}
