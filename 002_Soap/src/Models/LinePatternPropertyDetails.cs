/*
 * Holds a line pattern's unit text and segment list for binding and JSON, raising change
 * notifications when either is replaced. The unit string is parsed on demand into a PropertyUnit
 * value, and GetCustomHashCode summarises the pattern by segment count alone.
 */
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Soap.Properties;
using Soap.Revit;
using Soap.Revit.Applications;
using Soap.Utils;
using Newtonsoft.Json;
using Console = System.Diagnostics.Debug;

namespace Soap.Models
{
   [Serializable]
   public partial class LinePatternPropertyDetails : NotifyPropertyBase
   {
      /// <summary>
      /// Gets or sets the unit.
      /// </summary>
      [JsonProperty(PropertyName = "Unit")]
      public string Unit
      {
         get { return unit; }
         set
         {
            if (string.Equals(unit, value))
               return;

            unit = value;
            // LinePatternUnitEnum is computed from Unit, so bindings to it are told to re-read as
            // well.
            OnPropertyChanged(nameof(LinePatternUnitEnum));
            OnPropertyChanged(nameof(Unit));
         }
      }

      private string unit;

      /// <summary>
      /// Enum.TryParse is case-sensitive here; null, empty or unmatched text yields null, while a
      /// numeric string such as "7" parses even if no member has that value.
      /// </summary>
      [JsonIgnore]
      public Soap.Models.Enums.PropertyUnit? LinePatternUnitEnum => Enum.TryParse(Unit, out Soap.Models.Enums.PropertyUnit u) ? u : (Soap.Models.Enums.PropertyUnit?)null;


      /// <summary>
      /// Gets or sets the pattern segments.
      /// </summary>
      [JsonProperty(PropertyName = "PatternSegments")]
      public System.Collections.Generic.IList<LinePatternSegment> PatternSegments
      {
         get { return patternSegments; }
         set
         {
            if (Equals(patternSegments, value))
               return;

            patternSegments = value;
            OnPropertyChanged(nameof(PatternSegments));
         }
      }

      private System.Collections.Generic.IList<LinePatternSegment> patternSegments;
      public int GetCustomHashCode()
      {
         unchecked
         {
            // 17 * 31 is 527, so three segments give 530; the unit and the segment contents are
            // ignored.
            return 17 * 31 +
                   (PatternSegments?.Count ?? 0).GetHashCode();
         }
      }
      public LinePatternPropertyDetails()
      {
      }

      public LinePatternPropertyDetails(
        string unit = null,
        System.Collections.Generic.IList<LinePatternSegment> patternSegments = null)
      {
         this.Unit = unit;
         this.PatternSegments = patternSegments;
      }
   }
}
