namespace Soap.Model;

/// <summary>
/// This interface implementation is required in order to show the group description correctly
/// </summary>
public interface IGroupableItem
{
    string GroupDescription { get; }
    string DataDescription { get; }
}
