using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.CloudProperties;
using Soap.DuplicateInterceptor;

namespace Soap.Models
{
    [Serializable]
    public class CloudProperty
    {
        [JsonProperty(PropertyName = "CloudPropertyGuid")]
        public string CloudPropertyGuid { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "GuardianDisplayUnitSystem")]
        public int? GuardianDisplayUnitSystem { get; set; }

        [JsonProperty(PropertyName = "LinePatternDetails")]
        public LinePatternPropertyDetails LinePatternDetails { get; set; }

        [JsonProperty(PropertyName = "LineStyleDetails")]
        public LineStylePropertyDetails LineStyleDetails { get; set; }

        [JsonProperty(PropertyName = "ParameterCollection")]
        public List<GuardianParameter> ParameterCollection { get; set; }

        [JsonProperty(PropertyName = "ParameterDetails")]
        public ParameterPropertyDetails ParameterDetails { get; set; }

        [JsonProperty(PropertyName = "PropertyBasicInfo")]
        public PropertyBasicInfo PropertyBasicInfo { get; set; }

        [JsonProperty(PropertyName = "PropertyType")]
        public int? PropertyType { get; set; }

        [JsonProperty(PropertyName = "FillPatternDetails")]
        public FillPatternPropertyDetails FillPatternDetails { get; set; }

        [JsonProperty(PropertyName = "SystemFamilyTypeDetails")]
        public SystemFamilyTypePropertyDetails SystemFamilyTypeDetails { get; set; }

        [JsonProperty(PropertyName = "ViewFilterDetails")]
        public ViewFilterPropertyDetails ViewFilterDetails { get; set; }
    
        [JsonIgnore]
        public bool HasGuardianParameter => ParameterCollection?.Any() == true;

        /// <summary>True when a parameter of this property refers to another property.</summary>
        [JsonIgnore]
        public bool ContainsAssociatedPropertyInParameters => GetAssociatedPropertiesParameters().Any();

        /// <summary>The parameters that refer to another property (their associated property type is set).</summary>
        public IEnumerable<GuardianParameter> GetAssociatedPropertiesParameters()
        {
            return ParameterCollection?.Where(x => x?.AssociatedPropertyType != null) ?? Enumerable.Empty<GuardianParameter>();
        }

        /// <summary>Same property type and, for system family types, the same kind.</summary>
        public bool IsCloudPropertyOfSimilarPropertyTypeAndKind(CloudProperty other)
        {
            if (other == null || PropertyType != other.PropertyType)
                return false;
            if (PropertyType == (int)MelreNix.Model.PropertyType.SystemFamilyType)
                return SystemFamilyTypeDetails?.SystemFamilyKind == other.SystemFamilyTypeDetails?.SystemFamilyKind;
            return true;
        }

        /// <summary>Sets up the parts that depend on the Revit object: a line style's property associations.</summary>
        public void InitializePropertyType(object documentEntityManager, Category category)
        {
            if (PropertyType == (int)MelreNix.Model.PropertyType.LineStyle)
                LineStylesAdapter.InitializeLineStylePropertyAssociations(this, category, documentEntityManager);
        }

        /// <summary>
        /// True when both properties hold the same content; names, guids and bookkeeping are left out
        /// by the comparer.
        /// </summary>
        public static bool IsDuplicate(CloudProperty first, CloudProperty second, bool isFamilyDocument)
        {
            if (first == null || second == null)
                return first == second;
            return first.IsCloudPropertyOfSimilarPropertyTypeAndKind(second) && new CustomEqualityComparer().Equals(first, second);
        }

        public static bool CompareParameter(CustomEqualityComparer customEqualityComparer, GuardianParameter first, GuardianParameter second)
        {
            return (customEqualityComparer ?? new CustomEqualityComparer()).Equals(first, second);
        }
}
}
