/*
 * Holds the settings of one ordinate dimension: text orientation and position, origin visibility,
 * dimension line style, a length segment and a string reference to an origin tick mark. All are
 * nullable, with enum views over the integer ones. Setters return early on an equal value;
 * otherwise they store and notify, and each integer setter that backs an enum view notifies that
 * view first. OriginTickMarkId and PropertyAssociations carry JsonIgnore, so JSON leaves them out,
 * and neither constructor sets them.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.GuardianDTOContract;
using Soap.Models.Enums;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.Generic;

namespace Soap.Models
{
    /// <summary>
    /// Underlying Dimension for ordinate dimension typical
    /// This class contains the actual fields
    /// </summary>
    [Serializable]
    public class OrdinateDimensionSetting : NotifyPropertyBase
    {
        /// <summary>
        /// Backing field for OriginTickMarkId, under a different name.
        /// </summary>
        private long? originalTickMarkId;
        private IList<IPropertyAssociation> propertyAssociations;
        private int? textOrientation;
        private int? textPosition;
        private int? originVisibility;
        private string originTickMarkGuid;
        private int? dimensionLineStyle;
        private double? lengthSegment;

        #region wrap

        /// <summary>
        /// Requires TextOrientation to have a value, because null throws InvalidOperationException.
        /// TextPositionEnum below has the same precondition.
        /// </summary>
        public OrdinateTextOrientationType TextOrientationEnum => (OrdinateTextOrientationType)TextOrientation.Value;
        
        public OrdinateTextPositionType TextPositionEnum => (OrdinateTextPositionType)TextPosition.Value;

        /// <summary>
        /// Unlike the two views above, a null OriginVisibility maps to None instead of throwing. A
        /// non-null number is cast with no range check.
        /// </summary>
        public OrdinateOriginVisibilityType OriginVisibilityEnum => OriginVisibility == null ? OrdinateOriginVisibilityType.None :  (OrdinateOriginVisibilityType)OriginVisibility;

        /// <summary>
        /// Same null fallback to None as OriginVisibilityEnum.
        /// </summary>
        public OrdinateDimensionLineStyleType DimensionLineStyleEnum => DimensionLineStyle == null ? OrdinateDimensionLineStyleType.None : (OrdinateDimensionLineStyleType)DimensionLineStyle;


        #endregion

        /// <summary>
        /// Dimension Identifier
        /// </summary>
        [JsonIgnore, ComparerIgnore]
        public long? OriginTickMarkId
        {
            get
            {
                return originalTickMarkId;
            }
            set
            {
                if (Equals(originalTickMarkId, value))
                    return;
                originalTickMarkId = value;
                RaisePropertyChanged(nameof(OriginTickMarkId));
            }
        }

        [JsonIgnore, ComparerIgnore]
        public IList<IPropertyAssociation> PropertyAssociations
        {
            get => propertyAssociations;
            set
            {
                // Assigning the same list instance returns early. Items added to or removed from
                // the current list do not go through this setter, so they raise nothing here.
                if (Equals(propertyAssociations, value))
                    return;
                propertyAssociations = value;
                RaisePropertyChanged(nameof(PropertyAssociations));
            }
        }

        #region .ctor

        public OrdinateDimensionSetting() { }

        /// <summary>
        /// Assigns through the setters, so on a fresh instance null arguments raise nothing.
        /// Non-null ones also notify the matching enum view.
        /// </summary>
        public OrdinateDimensionSetting(int? textOrientation = null,
            int? textPosition = null,
            int? originVisibility = null,
            string originTickMarkGuid = null,
            int? dimensionLineStyle = null,
            double? lengthSegment = null)
        {
            TextOrientation = textOrientation;
            TextPosition = textPosition;
            OriginVisibility = originVisibility;
            OriginTickMarkGuid = originTickMarkGuid;
            DimensionLineStyle = dimensionLineStyle;
            LengthSegment = lengthSegment;
        }
        #endregion

        #region ItemSource Related

        /// <summary>
        /// Text Orientation
        /// </summary>
        [JsonProperty(PropertyName = "TextOrientation")]
        public int? TextOrientation
        {
            get { return textOrientation; }
            set
            {
                if (Equals(textOrientation, value))
                    return;
                textOrientation = value;
                // The enum view is notified before the raw value. A listener that reads
                // TextOrientationEnum after a null assignment gets an exception.
                RaisePropertyChanged(nameof(TextOrientationEnum));
                RaisePropertyChanged(nameof(TextOrientation));
            }
        }
        /// <summary>
        /// Text Position
        /// </summary>
        [JsonProperty(PropertyName = "TextPosition")]
        public int? TextPosition
        {
            get { return textPosition; }
            set
            {
                if (Equals(textPosition, value))
                    return;
                textPosition = value;
                // Same order and the same exception risk for TextPositionEnum after a null
                // assignment.
                RaisePropertyChanged(nameof(TextPositionEnum));
                RaisePropertyChanged(nameof(TextPosition));

            }
        }
        /// <summary>
        /// Origin Visibility
        /// </summary>
        [JsonProperty(PropertyName = "OriginVisibility")]
        public int? OriginVisibility
        {
            get { return originVisibility; }
            set
            {
                if (Equals(originVisibility, value))
                    return;
                originVisibility = value;
                // Reading OriginVisibilityEnum in response works even after a null assignment,
                // since the view falls back to None.
                RaisePropertyChanged(nameof(OriginVisibilityEnum));
                RaisePropertyChanged(nameof(OriginVisibility));
            }
        }
        /// <summary>
        /// Reference
        ///
        /// </summary>
        [JsonProperty(PropertyName = "OriginTickMarkGuid")]
        public string OriginTickMarkGuid
        {
            get { return originTickMarkGuid; }
            set
            {
                // Compared ignoring case under the current culture: with "ab" stored, assigning
                // "AB" is ignored and the stored casing stays.
                if (string.Equals(originTickMarkGuid, value, StringComparison.CurrentCultureIgnoreCase))
                    return;
                originTickMarkGuid = value;
                RaisePropertyChanged(nameof(OriginTickMarkGuid));
            }
        }
        /// <summary>
        /// Dimension Line Visibility
        ///
        /// </summary>
        [JsonProperty(PropertyName = "DimensionLineStyle")]
        public int? DimensionLineStyle
        {
            get { return dimensionLineStyle; }
            set
            {
                if (Equals(dimensionLineStyle, value))
                    return;
                dimensionLineStyle = value;
                RaisePropertyChanged(nameof(DimensionLineStyleEnum));
                RaisePropertyChanged(nameof(DimensionLineStyle));
            }
        }
        /// <summary>
        /// Length Segment
        /// </summary>
        [JsonProperty(PropertyName = "LengthSegment")]
        public double? LengthSegment
        {
            get { return lengthSegment; }
            set
            {
                // Exact double comparison, so a recalculated length that differs only in its last
                // bit counts as a change and notifies.
                if (Equals(lengthSegment, value))
                    return;
                lengthSegment = value;
                RaisePropertyChanged(nameof(LengthSegment));
            }
        }

        #endregion
    }
}
