using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// The system family type part of a cloud property: its family, kind and category, and the
    /// settings of the kind it is (one detail record per kind, made when first needed).
    /// </summary>
    [Serializable]
    public class SystemFamilyTypePropertyDetails
    {
        [JsonProperty(PropertyName = "SystemFamilyName")]
        public string SystemFamilyName { get; set; }

        /// <summary>
        /// The <see cref="GuardianPropertyKinds"/> value of the type, as a number.
        /// </summary>
        [JsonProperty(PropertyName = "SystemFamilyKind")]
        public int? SystemFamilyKind { get; set; }

        [JsonProperty(PropertyName = "Category")]
        public GuardianCategory Category { get; set; }

        [JsonIgnore]
        public GuardianPropertyKinds GuardianPropertyKind => SystemFamilyKind.HasValue ? (GuardianPropertyKinds)SystemFamilyKind.Value : GuardianPropertyKinds.None;

        [JsonProperty(PropertyName = "AngularDimensionType")]
        public AngularDimensionTypeDetail AngularDimensionType { get; set; }

        [JsonProperty(PropertyName = "DiameterDimensionType")]
        public DiameterDimensionTypeDetail DiameterDimensionType { get; set; }

        [JsonProperty(PropertyName = "ArrowheadType")]
        public ArrowheadPropertyTypeDetails ArrowheadType { get; set; }

        [JsonProperty(PropertyName = "LinearDimensionType")]
        public LinearDimensionTypeDetail LinearDimensionType { get; set; }

        [JsonProperty(PropertyName = "RadialDimensionType")]
        public RadialDimensionTypeDetail RadialDimensionType { get; set; }

        [JsonProperty(PropertyName = "SpotCoordinatesType")]
        public SpotCoordinatesTypeDetail SpotCoordinatesType { get; set; }

        [JsonProperty(PropertyName = "SpotElevationsType")]
        public SpotElevationTypeDetail SpotElevationsType { get; set; }

        [JsonProperty(PropertyName = "SpotSlopesType")]
        public SpotSlopesTypeDetail SpotSlopesType { get; set; }

        [JsonProperty(PropertyName = "GridTypeDetail")]
        public GridTypeDetail GridTypeDetail { get; set; }

        [JsonProperty(PropertyName = "LevelTypeDetail")]
        public LevelTypeDetail LevelTypeDetail { get; set; }
    }
}
