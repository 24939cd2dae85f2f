namespace Soap.GuardianPropertyContract
{
    /// <summary>
    /// Marks a tree item that only groups other property items (a caption row, no property of its own).
    /// </summary>
    public interface IGroupItem
    {
    }
}
