namespace Soap.VisualHierarchy
{
    /// <summary>
    /// Names shared by the items of a generic hierarchy.
    /// </summary>
    public static class BaseVisualHierarchyExtensions
    {
        /// <summary>
        /// The property name raised when an item's parent changes.
        /// </summary>
        public const string ParentPropertyName = nameof(IGenericHierarchyBaseData.Parent);
    }
}
