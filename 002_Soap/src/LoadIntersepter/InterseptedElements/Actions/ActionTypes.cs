namespace Soap.LoadIntersepter.InterseptedElements.Actions
{
    /// <summary>
    /// What a mapping does to its source item, stored as an int in the mapping's ActionType.
    /// </summary>
    public enum ActionTypes
    {
        Nothing,
        Rename,
        Create
    }
}
