/*
 * Describes a line style's appearance and origin for data binding and JSON: weight, color, pattern
 * and category fields each sit behind a setter that ignores unchanged values and otherwise raises
 * change notifications, including for values computed from them. LineColor drives the JSON-ignored
 * LineColorValue and LineColorName, so its setter announces all three. LinePatternName reads back
 * a resource text when unset, and GetCustomHashCode combines only weight and color.
 */
using Soap.CustomEqualityComparison.Attributes;
using Soap.GuardianDTOContract;
using Soap.MVVM;
using Soap.Properties;
using Soap.Revit;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Soap.Revit.Applications;
using Console = System.Diagnostics.Debug;
using Newtonsoft.Json;

namespace Soap.Models
{
    using System;

    /// <summary>
    /// Pattern details for a line style item.
    /// </summary>
    [Serializable]
    public class LineStylePropertyDetails : NotifyPropertyBase
    {
        /// <summary>
        /// Backing value kept as assigned; null and empty both mean unset, which the getter reports
        /// as Resources.Solid.
        /// </summary>
        private string _linePatternName;
        public string LinePatternName
        {
	        get
	        {
		        if (!string.IsNullOrEmpty(_linePatternName))
		        {
			        return _linePatternName;
		        }

		        return Resources.Solid;
	        }
	        set
	        {
		        // The comparison is with the raw field, not the getter's result, so assigning an
		        // empty string over null still raises a change even though the displayed name
		        // stays Resources.Solid.
		        if (string.Equals(_linePatternName, value))
			        return;

		        _linePatternName = value;
		        OnPropertyChanged(nameof(LinePatternName));
	        }
        }

        /// <summary>
        /// Gets or sets the line pattern details.
        /// </summary>
        /// <value>The line pattern details.</value>
        public LinePatternPropertyDetails LinePattern
        {
            get { return linePattern; }
            set
            {
                // object.Equals handles null on either side and defers to the type's own Equals;
                // an assignment that compares equal raises no notification.
                if (Equals(linePattern, value))
                    return;

                linePattern = value;
                OnPropertyChanged(nameof(LinePattern));
            }
        }

        private LinePatternPropertyDetails linePattern;

        /// <summary>Gets the line color.</summary>
        /// <value>The line color.</value>
        [JsonIgnore]
        [ComparerIgnore]
        public int? LineColorValue => LineColor != -1 ? LineColor : new Nullable<int>(-16777216);

        /// <summary>Gets the name of the line color.</summary>
        /// <value>The name of the line color.</value>
        [JsonIgnore]
        public string LineColorName => ColorUtils.GetNameOfColor(LineColor ?? default);

        /// <summary>
        /// Gets or sets the property associations.
        /// </summary>
        /// <value>The property associations.</value>
        public System.Collections.Generic.IList<IPropertyAssociation> PropertyAssociations
        {
            get { return propertyAssociations; }
            set
            {
                // For a list, equality is whatever the list type defines, reference identity for
                // List<T>; adding or removing items in place raises no notification, only
                // assigning another list does.
                if (Equals(propertyAssociations, value))
                    return;

                propertyAssociations = value;
                OnPropertyChanged(nameof(PropertyAssociations));
            }
        }

        private System.Collections.Generic.IList<IPropertyAssociation> propertyAssociations;
        /// <summary>
        /// Combines only LineWeight and LineColor with XOR; a null value hashes to 0 and an int
        /// hashes to itself, so weight 3 and color 5 give 3 ^ 5 = 6, and equal values cancel, e.g.
        /// 4 and 4 give 0. Pattern, category and guid fields do not affect the result.
        /// </summary>
        public int GetCustomHashCode()
        {
            int lineWeightHash = LineWeight.GetHashCode();
            int lineColorHashCode = LineColor.GetHashCode();
            return lineWeightHash ^ lineColorHashCode;
        }
        public LineStylePropertyDetails()
        {
        }

        /// <summary>
        /// Assigns through the public setters, so a notification fires for each non-null argument;
        /// LinePattern, LinePatternName and PropertyAssociations are left unset, and
        /// LinePatternName then reads as Resources.Solid.
        /// </summary>
        public LineStylePropertyDetails(
          int? lineWeight = null,
          int? lineColor = null,
          long? builtInCategoryId = null,
          GuardianCategory parentCategory = null,
          string linePatternCloudPropertyGuid = null)
        {
            this.LineWeight = lineWeight;
            this.LineColor = lineColor;
            this.BuiltInCategoryId = builtInCategoryId;
            this.ParentCategory = parentCategory;
            this.LinePatternCloudPropertyGuid = linePatternCloudPropertyGuid;
        }

        /// <summary>
        /// Gets or sets the line weight.
        /// </summary>
        [JsonProperty(PropertyName = "LineWeight")]
        public int? LineWeight
        {
            get { return lineWeight; }
            set
            {
                if (Nullable.Equals(lineWeight, value))
                    return;

                lineWeight = value;
                OnPropertyChanged(nameof(LineWeight));
            }
        }

        private int? lineWeight;

        /// <summary>
        /// Gets or sets the line color.
        /// </summary>
        [JsonProperty(PropertyName = "LineColor")]
        public int? LineColor
        {
            get { return lineColor; }
            set
            {
                if (Nullable.Equals(lineColor, value))
                    return;

                // LineColorValue maps -1 to the fixed value -16777216 and passes any other value
                // through; null also passes through, because the lifted comparison null != -1 is
                // true. LineColorName sends null to ColorUtils as 0. Both depend only on
                // LineColor, hence the extra notifications.
                lineColor = value;
                OnPropertyChanged(nameof(LineColorValue));
                OnPropertyChanged(nameof(LineColorName));
                OnPropertyChanged(nameof(LineColor));
            }
        }

        private int? lineColor;

        /// <summary>
        /// Gets or sets the built in category id.
        /// </summary>
        [JsonProperty(PropertyName = "BuiltInCategoryId")]
        public long? BuiltInCategoryId
        {
            get { return builtInCategoryId; }
            set
            {
                if (Nullable.Equals(builtInCategoryId, value))
                    return;

                builtInCategoryId = value;
                OnPropertyChanged(nameof(BuiltInCategoryId));
            }
        }

        private long? builtInCategoryId;

        /// <summary>
        /// Gets or sets the parent category.
        /// </summary>
        [JsonProperty(PropertyName = "ParentCategory")]
        public GuardianCategory ParentCategory
        {
            get { return parentCategory; }
            set
            {
                if (Equals(parentCategory, value))
                    return;

                parentCategory = value;
                OnPropertyChanged(nameof(ParentCategory));
            }
        }

        private GuardianCategory parentCategory;

        /// <summary>
        /// Gets or sets the line pattern cloud property guid.
        /// </summary>
        [JsonProperty(PropertyName = "LinePatternCloudPropertyGuid")]
        public string LinePatternCloudPropertyGuid
        {
            get { return linePatternCloudPropertyGuid; }
            set
            {
                if (string.Equals(linePatternCloudPropertyGuid, value))
                    return;

                linePatternCloudPropertyGuid = value;
                OnPropertyChanged(nameof(LinePatternCloudPropertyGuid));
            }
        }

        private string linePatternCloudPropertyGuid;
    }
}
