using Autodesk.Revit.DB;
using Soap.Models;
using System.Collections.Generic;

namespace Soap.Mapping
{
    // The mappings of one property type in PropertyWiseBindableMappingContext, one class per tab.
    public class PropertyWiseBindableMaterialMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableMaterialMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.Material, mappingInfoList) { }
    }

    public class PropertyWiseBindableExternalFamilyMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableExternalFamilyMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.ExternalFamily, mappingInfoList) { }
    }

    public class PropertyWiseBindableSystemFamilyMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableSystemFamilyMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.SystemFamily, mappingInfoList) { }
    }

    public class PropertyWiseBindableSubcategoryMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableSubcategoryMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.Subcategory, mappingInfoList) { }
    }

    public class PropertyWiseBindableLineStyleMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableLineStyleMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.LineStyle, mappingInfoList) { }
    }

    public class PropertyWiseBindableFillPatternMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableFillPatternMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.FillPattern, mappingInfoList) { }
    }

    public class PropertyWiseBindableLinePatternMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableLinePatternMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.LinePattern, mappingInfoList) { }
    }

    public class PropertyWiseBindableViewTemplateMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableViewTemplateMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.ViewTemplate, mappingInfoList) { }
    }

    public class PropertyWiseBindableViewFilterMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableViewFilterMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.ViewFilter, mappingInfoList) { }
    }

    public class PropertyWiseBindableLoadClassificationMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableLoadClassificationMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.LoadClassification, mappingInfoList) { }
    }

    public class PropertyWiseBindableSharedParameterMappingCollection : PropertyTypeMappingCollection
    {
        public PropertyWiseBindableSharedParameterMappingCollection(Document document, IEnumerable<MappingInfo> mappingInfoList) : base(document, MelreNix.Model.PropertyType.SharedParameter, mappingInfoList) { }
    }
}
