/*
 * Holds process-wide switches that decide which kinds of property may be mapped, reached through a
 * lazily created single instance. Every switch starts as true and can be changed through its
 * setter. CanMap turns a property type, plus optional details about the property, into a yes or no
 * answer based on those switches. MappingDestinationElementSet is a plain holder pairing a
 * collection of element or category wrappers with a text description of the criteria.
 */
using System.Collections.ObjectModel;
using Soap.Models.Enums;
using Soap.Properties;
using Soap.Models;

using Soap.Mapping.ClientModel;

using Soap.Utils;
using System.Runtime.Caching;

using PropertyType = MelreNix.Model.PropertyType;

namespace Soap.Mapping
{
    public class MappingConfiguration
    {
        /// <summary>
        /// Created on the first read of Instance and shared by every later caller. Changes made to
        /// the switches are therefore visible everywhere.
        /// </summary>
        private static MappingConfiguration _instance;

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain the object, and it
        /// starts with every kind enabled.
        /// </summary>
        private MappingConfiguration()
        {
            CanMapExternalFamily = true;
            CanMapSystemFamily = true;
            CanMapSharedParameter = true;
            CanMapMaterial = true;
            CanMapFillPattern = true;
            CanMapLinePattern = true;
            CanMapSubcategory = true;
            CanMapLineStyle = true;
            CanMapViewtemplate = true;
            CanMapViewFilter = true;
            CanMapLoadClassification = true;
        }

        public static MappingConfiguration Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MappingConfiguration();
                }

                return _instance;
            }
        }

        public bool CanMapExternalFamily { get; set; }

        public bool CanMapSystemFamily { get; set; }

        public bool CanMapSharedParameter { get; set; }

        public bool CanMapMaterial { get; set; }

        public bool CanMapFillPattern { get; set; }

        public bool CanMapLinePattern { get; set; }

        public bool CanMapSubcategory { get; set; }

        public bool CanMapLineStyle { get; set; }

        public bool CanMapViewtemplate { get; set; }

        public bool CanMapViewFilter { get; set; }

        public bool CanMapLoadClassification { get; set; }

        /// <summary>
        /// Combines the switch for the given type with extra rules for two of the types. A
        /// FillPattern counts only when the pattern is not solid, and a LineStyle counts only when
        /// it is not a built-in category. A null upi counts as neither solid nor built-in, so only
        /// the switch applies.
        /// </summary>
        public bool CanMap(PropertyType? propertyType, Mapping.ClientModel.UniversalPropertyInfo upi)
        {
            // A null property type cannot be mapped and falls through to false.
            if (propertyType != null && propertyType.HasValue) {
                switch (propertyType.Value)
                {
                    case PropertyType.ExternalFamily:
                        return CanMapExternalFamily;
                    case PropertyType.SystemFamily:
                        return CanMapSystemFamily;
                    case PropertyType.SharedParameter:
                        return CanMapSharedParameter;
                    case PropertyType.Material:
                        return CanMapMaterial;
                    case PropertyType.FillPattern:
                        return CanMapFillPattern && !(upi?.FillPatternIsSolid ?? false);
                    case PropertyType.LinePattern:
                        return CanMapLinePattern;
                    case PropertyType.Subcategory:
                        return CanMapSubcategory;
                    case PropertyType.LineStyle:
                        return CanMapLineStyle && !(upi?.IsBuiltInCategory ?? false);
                    case PropertyType.ViewTemplate:
                        return CanMapViewtemplate;
                    case PropertyType.ViewFilter:
                        return CanMapViewFilter;
                    case PropertyType.LoadClassification:
                        return CanMapLoadClassification;
                }
            }

            // Reached for a null type and for any enum value without a case above.
            return false;
        }
    }

    /// <summary>
    /// Carries a set of destination elements or categories together with a description of the
    /// criteria used to pick them. It performs no logic of its own.
    /// </summary>
    public class MappingDestinationElementSet
    {
        public ObservableCollection<ElementOrCategoryWrapper> ElementOrCategoryCollection { get; set; }
        public string CriteriaDescription { get; set; }
    }
}
