namespace Soap.Mapping;

/// <summary>
/// Set of modes for how strongly the add-in steps in on a user action.
/// </summary>
public enum InterventionModeType
{
    Guide,
    Prevent,
    Monitor
};
