/*
 * Declares five small interfaces. Each exposes one kind of extensible data record on an item as a
 * settable property, together with an Ensure method that takes a workspace guid and returns that
 * record type. IPropertyItem inherits all five.
 */
namespace Soap.GuardianPropertyContract
{
    public interface IProtectionElement
    {
        ProtectedElementExtensibleData ProtectedElementExtensibleData { get; set; }

        ProtectedElementExtensibleData EnsureProtectedElementExtensibleData(string workspaceGuid);
    }

    /// <summary>
    /// This interface has no flags, only the utility data record and its Ensure method.
    /// </summary>
    public interface IUtilityElement
    {
        ElementUtilityExtensibleData ElementUtilityExtensibleData { get; set; }

        ElementUtilityExtensibleData EnsureElementUtilityExtensibleData(string workspaceGuid);
    }

    /// <summary>
    /// This interface, the view filter interface and the view template interface each add two
    /// flags: one for whether the item is of that kind and one for whether protection data exists
    /// for it.
    /// </summary>
    public interface IProtectionType
    {
        bool IsTypeProtectionExists { get; }

        bool IsElementType { get; }

        ProtectedTypeExtensibleData ProtectedTypeExtensibleData { get; set; }

        ProtectedTypeExtensibleData EnsureProtectedTypeExtensibleData(string workspaceGuid);
    }

    public interface IProtectionViewFilter
    {
        bool IsViewFilterProtectionExists { get; }

        bool IsViewFilter { get; }

        ProtectedViewFilterExtensibleData ProtectedViewFilterExtensibleData { get; set; }

        ProtectedViewFilterExtensibleData EnsureProtectedViewFilterExtensibleData(string workspaceGuid);
    }

    public interface IProtectionViewTemplate
    {
        bool IsViewTemplateProtectionExists { get; }

        bool IsViewTemplate { get; }

        ProtectedViewTemplateExtensibleData ProtectedViewTemplateExtensibleData { get; set; }

        ProtectedViewTemplateExtensibleData EnsureProtectedViewTemplateExtensibleData(string workspaceGuid);
    }
}
