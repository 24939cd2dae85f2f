namespace Soap.Models;

/// <summary>
/// Equivalent to Autodesk.Revit.DB.StorageType enum.
/// </summary>
public enum GuardianStorageType
{
    /// <summary>
    /// Numbers are kept equal to those of the Revit StorageType so a plain cast converts in either
    /// direction.
    /// </summary>
    None = 0,
    Integer = 1,
    Double = 2,
    String = 3,
    ElementId = 4,
}
