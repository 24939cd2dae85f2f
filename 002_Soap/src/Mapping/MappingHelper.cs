namespace Soap.Mapping
{
    /// <summary>
    /// Mapping rules and the document cookie (MappingHelper.Cookie.cs).
    /// </summary>
    public static partial class MappingHelper
    {
        /// <summary>
        /// Whether the identified property may take part in a mapping: as its destination
        /// (forDestination true), its source (false) or both (null); see <see cref="MappingRestrictionConfig"/>.
        /// </summary>
        public static bool IsValidForMapping(PropertyIdentifierWithItemElementId propertyIdentifier, bool? forDestination = null, bool isForCreationCheck = false)
        {
            return MappingRestrictionConfig.IsValidForMapping(propertyIdentifier, forDestination, isForCreationCheck);
        }
    }
}
