namespace Soap.Models.Enums;

/// <summary>
/// Declares whether an action is performing family parameter mapping or project parameter modification.
/// Used in the family parameter mapping feature.
/// </summary>
public enum ActionType
{
    /// <summary>
    /// Implicit numbering puts FamilyParameter at 0, which is also the default for an unset action.
    /// </summary>
    FamilyParameter,
    AlwaysRemove,
    Mapping
}
