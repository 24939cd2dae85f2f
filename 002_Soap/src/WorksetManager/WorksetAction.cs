namespace Soap.WorksetManager
{
    /// <summary>
    /// The choice made in the add-or-rename workset dialog; None when it was closed without one.
    /// </summary>
    public enum WorksetAction
    {
        None,
        Rename,
        Add
    }
}
