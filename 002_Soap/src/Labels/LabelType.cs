namespace Soap.Labels;

/// <summary>
/// indicates where the color belongs: either to a specific project,
/// or to a user preferences 
/// </summary>
public enum LabelType
{
    Project,
    User
}
