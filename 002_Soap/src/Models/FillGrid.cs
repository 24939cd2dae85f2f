using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Soap.GuardianDTOContract;

namespace Soap.Models
{
    /// <summary>
    /// One grid of a fill pattern as the back end stores it: lines at FillGridAngle through
    /// FillGridOrigin, FillGridOffset apart and shifted by FillGridShift, dashed by
    /// FillGridSegments (none: solid). Lengths are in feet.
    /// </summary>
    [Serializable]
    public class FillGrid : IFillGrid
    {
        [JsonProperty(PropertyName = "FillGridAngle")]
        public double? FillGridAngle { get; set; }

        [JsonProperty(PropertyName = "FillGridOffset")]
        public double? FillGridOffset { get; set; }

        [JsonProperty(PropertyName = "FillGridShift")]
        public double? FillGridShift { get; set; }

        [JsonProperty(PropertyName = "FillGridOrigin")]
        public UVOrigin FillGridOrigin { get; set; }

        [JsonProperty(PropertyName = "FillGridSegments")]
        public List<double?> FillGridSegments { get; set; }

        [JsonProperty(PropertyName = "IsValidObject")]
        public bool IsValidObject { get; set; } = true;

        /// <summary>
        /// Through the interface a missing value reads as 0 and a missing segment is left out.
        /// </summary>
        double IFillGrid.FillGridAngle { get => FillGridAngle.GetValueOrDefault(); set => FillGridAngle = value; }
        double IFillGrid.FillGridOffset { get => FillGridOffset.GetValueOrDefault(); set => FillGridOffset = value; }
        double IFillGrid.FillGridShift { get => FillGridShift.GetValueOrDefault(); set => FillGridShift = value; }
        IUVOrigin IFillGrid.FillGridOrigin { get => FillGridOrigin; set => FillGridOrigin = value as UVOrigin ?? (value == null ? null : new UVOrigin(value.V, value.U)); }
        IList<double> IFillGrid.FillGridSegments
        {
            get => FillGridSegments?.Where(x => x.HasValue).Select(x => x.Value).ToList();
            set => FillGridSegments = value?.Select(x => (double?)x).ToList();
        }
    }
}
