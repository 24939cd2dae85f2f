namespace Soap.GuardianPropertyContract
{
    using Autodesk.Revit.DB;

    /// <summary>
    /// Wraps how an item is identified, whether by a Revit ElementId or by a custom id.
    /// </summary>
    public interface IPropertyIdWrapper
    {
        ElementId ElementId { get; set; }

        /// <summary>
        /// Numeric form of ElementId; it is a long, following the 64-bit element ids of the Revit
        /// API.
        /// </summary>
        long ElementIdInt { get; }

        /// <summary>
        /// Same for Category and for external Family
        /// </summary>
        string CloudPropertyGuid { get; set; }

        /// <summary>
        /// It simply returns either this.ElementId (for regular elements)
        /// or this.CustomId (for categories and external families)
        /// </summary>
        object GetConcreteId();
    }
}
