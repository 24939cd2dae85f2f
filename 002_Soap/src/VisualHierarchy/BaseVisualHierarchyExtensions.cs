namespace Soap.VisualHierarchy
{
    /// <summary>
    /// Names shared by the hierarchy items that raise the changes of their hierarchy members.
    /// </summary>
    public static class BaseVisualHierarchyExtensions
    {
        /// <summary>The name under which an item raises the change of its parent.</summary>
        public const string ParentPropertyName = nameof(IGenericHierarchyBaseData.Parent);
    }
}
