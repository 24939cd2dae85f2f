using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.Models.Enums;

namespace Soap.Models
{
    /// <summary>
    /// The fill pattern part of a cloud property: its grids, target, host orientation and unit.
    /// </summary>
    [Serializable]
    public class FillPatternPropertyDetails
    {
        [JsonProperty(PropertyName = "FillGrids")]
        public IList<FillGrid> FillGrids { get; set; }

        [JsonProperty(PropertyName = "FillPatternLengthPerArea")]
        public double? FillPatternLengthPerArea { get; set; }

        [JsonProperty(PropertyName = "FillPatternLinesPerLength")]
        public double? FillPatternLinesPerLength { get; set; }

        [JsonProperty(PropertyName = "FillPatternStrokesPerArea")]
        public double? FillPatternStrokesPerArea { get; set; }

        /// <summary>The Revit FillPatternTarget, as a number.</summary>
        [JsonProperty(PropertyName = "FillPatternType")]
        public int? FillPatternType { get; set; }

        [JsonProperty(PropertyName = "GridCount")]
        public int? GridCount { get; set; }

        /// <summary>0 Orient To View, 1 Keep Readable, 2 Align with element.</summary>
        [JsonProperty(PropertyName = "HostOrientation")]
        public int? HostOrientation { get; set; }

        [JsonProperty(PropertyName = "IsSolidFill")]
        public bool? IsSolidFill { get; set; }

        /// <summary>The <see cref="PropertyUnit"/> name.</summary>
        [JsonProperty(PropertyName = "Unit")]
        public string Unit { get; set; }

        [JsonIgnore]
        public PropertyUnit? FillPatternUnitEnum => Enum.TryParse(Unit, out PropertyUnit unit) ? unit : (PropertyUnit?)null;

        [JsonIgnore]
        public string HostOrientationString
        {
            get
            {
                switch (HostOrientation)
                {
                    case 0: return "Orient To View";
                    case 1: return "Keep Readable";
                    case 2: return "Align with element";
                    default: return null;
                }
            }
        }
    }
}
