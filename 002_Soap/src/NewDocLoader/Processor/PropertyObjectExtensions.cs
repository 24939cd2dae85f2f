using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Models;

namespace Soap.NewDocLoader.Processor
{
    /// <summary>
    /// Strings for the data object of a property item, which may be a Revit element, a category
    /// or a cloud property.
    /// </summary>
    public static class PropertyObjectExtensions
    {
        /// <summary>
        /// What identifies the object: an element's unique id, a category's id, a cloud
        /// property's guid.
        /// </summary>
        public static string IdentifyingString(this object dataObject)
        {
            switch (dataObject)
            {
                case Element element:
                    return element.UniqueId;
                case Category category:
                    return category.Id.GetIdValue().ToString();
                case CloudProperty cloudProperty:
                    return cloudProperty.CloudPropertyGuid;
                default:
                    return dataObject?.ToString();
            }
        }

        /// <summary>
        /// The name the object goes by as a property.
        /// </summary>
        public static string GetUniquePropertyStringFromObject(this object dataObject)
        {
            switch (dataObject)
            {
                case Element element:
                    return element.Name;
                case Category category:
                    return category.Name;
                case CloudProperty cloudProperty:
                    return cloudProperty.PropertyBasicInfo?.PropertyName;
                default:
                    return dataObject?.ToString();
            }
        }
    }
}
