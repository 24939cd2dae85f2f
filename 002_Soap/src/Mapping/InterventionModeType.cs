namespace Soap.Mapping;

/// <summary>
/// Set of modes for how strongly the add-in steps in on a user action.
/// </summary>
public enum InterventionModeType
{
    Guide,
    Prevent,
    Monitor,

    /// <summary>No mode chosen: the protection is off.</summary>
    None = -1,
    /// <summary>A mode the settings do not name.</summary>
    Unknown = -2,

    // Names other versions give the same modes.
    Inform = Guide,
    Reject = Guide,
    Enforce = Prevent,
};
