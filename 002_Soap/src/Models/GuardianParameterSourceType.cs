namespace Soap.Models;

/// <summary>
/// A defined field in a cell can receive data from up to 5 sources - also known as "Parameter Source Type".
/// </summary>
public enum GuardianParameterSourceType
{
    /// <summary>
    /// The explicit numbers are what get stored, so existing values must keep their numbers when
    /// members are added.
    /// </summary>
    BuiltIn = 0,

    /// <summary>
    /// Data that is stored within the family's root.
    /// </summary>
    Family = 1,

    /// <summary>
    /// Data from a parameter added to the Revit Project File via Manage > Project Parameters.
    /// </summary>
    Project = 2,

    /// <summary>
    /// Data from a parameter added via the Shared Parameters dialog.
    /// </summary>
    Shared = 3,

    /// <summary>
    /// Five sources are defined, 0 to 4, matching the count stated in the summary.
    /// </summary>
    Global = 4,
}
