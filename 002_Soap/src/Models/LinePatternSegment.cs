/*
 * Stores one line pattern segment as a nullable length and a nullable integer type code, each
 * setter skipping equal values and otherwise raising a change notification for bindings.
 */
using Soap.MVVM;
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
   [Serializable]
   public class LinePatternSegment : NotifyPropertyBase
   {
      /// <summary>
      /// Gets or sets the length of the segment.
      /// </summary>
      [JsonProperty(PropertyName = "SegmentLength")]
      public double? SegmentLength
      {
         get { return segmentLength; }
         set
         {
            // Nullable.Equals treats two nulls as equal and a null versus a value as different, so
            // clearing a set length still notifies.
            if (Nullable.Equals(segmentLength, value))
               return;

            segmentLength = value;
            OnPropertyChanged(nameof(SegmentLength));
         }
      }

      private double? segmentLength;

      /// <summary>
      /// Gets or sets the type of the segment.
      /// </summary>
      [JsonProperty(PropertyName = "SegmentType")]
      public int? SegmentType
      {
         get { return segmentType; }
         set
         {
            if (Nullable.Equals(segmentType, value))
               return;

            segmentType = value;
            OnPropertyChanged(nameof(SegmentType));
         }
      }

      private int? segmentType;

      public LinePatternSegment()
      {
      }

      /// <summary>
      /// Arguments go through the setters; a null argument matches the default null field and
      /// raises nothing.
      /// </summary>
      public LinePatternSegment(
        double? segmentLength = null,
        int? segmentType = null)
      {
         this.SegmentLength = segmentLength;
         this.SegmentType = segmentType;
      }
   }
}
