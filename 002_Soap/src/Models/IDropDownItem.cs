namespace Soap.Models;

public interface IDropDownItem
{
    /// <summary>
    /// The int that this enum value will be stored as when saved as JSON (should be safe against renaming the enum value)
    /// </summary>
    int? ItemValue { get; set; }

    /// <summary>
    /// If present, the long of the item (intended for Revit element ids) that this item will be stored as when saved as JSON
    /// (should be safe against renaming the enum value)
    /// </summary>
    long? ItemIdValue { get; set; }

    /// <summary>
    /// The String-based identity of this item such as the Guid (when Revit element ids are too new to be trusted)
    /// </summary>
    string StringId { get; set; }

    string DisplayValue { get; set; }

    /// <summary>
    /// Tag carries an arbitrary object alongside the item and takes no part in stored identity.
    /// </summary>
    bool AllowCustomInput { get; set; }
    object Tag { get; set; }
}
