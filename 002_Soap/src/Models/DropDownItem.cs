/*
 * Wraps one selectable entry for a drop-down list: a numeric value or string id, the text shown to
 * the user, and an optional image path, default flag and custom-input flag. Most constructors take
 * one settings enum value and turn it into an entry, storing the member's number in ItemValue and
 * its GetDescription text in DisplayValue, so a list can be built from an enum's members.
 * MatchByValue compares against DisplayTextOrderValue, a key that prefers StringId and falls back
 * to ItemValue, so matching works for items built from a string id or from a number.
 */
using static Soap.CustomControls.EditableComboBox;
using Soap.Extensions;
using Soap.Models.Enums;
using System;

namespace Soap.Models
{
    [Serializable]
    public class DropDownItem : IDropDownItem, IDisplayObject
    {
        /// <summary>
        /// Nullable so that an item built from text alone has no number; DisplayTextOrderValue is
        /// then null unless StringId is set.
        /// </summary>
        public int? ItemValue { get; set; }
        /// <summary>
        /// No constructor here sets this, and DisplayTextOrderValue reads ItemValue instead of this
        /// value.
        /// </summary>
        public long? ItemIdValue { get; set; }
        /// <summary>
        /// When set, this takes precedence over ItemValue as the matching key.
        /// </summary>
        public string StringId { get; set; }
        public string DisplayValue { get; set; } //Item Display Value.
        public string ImagePath { get; set; }

        public bool IsDefault { get; set; }

        public bool AllowCustomInput { get; set; }

        //it's used as general purpose container which need to reference to other component
        public object Tag { get; set; }

        /// <summary>
        /// Leaves every property at its default, so ItemValue and StringId are null and
        /// MatchByValue returns true only for a null value.
        /// </summary>
        public DropDownItem()
        {
        }

        /// <summary>
        /// Create Dropdown list item with default value 
        /// </summary>
        /// <param name="displayValue"></param> 
        /// <param name="itemValue"></param> 
        public DropDownItem(int itemValue, string displayValue)
        {
            this.ItemValue = itemValue;
            this.DisplayValue = displayValue;
        }

        /// <summary>
        /// Create Dropdown list item with default value and image
        /// </summary>
        /// <param name="displayValue"></param>
        /// <param name="itemValue"></param>
        /// <param name="imagePath"></param>
        public DropDownItem(int itemValue, string displayValue, string imagePath)
        {
            // Same as the two-argument constructor, with the image path stored exactly as given,
            // including null.
            this.ItemValue = itemValue;
            this.DisplayValue = displayValue;
            this.ImagePath = imagePath;
        }

        /// <summary>
        /// This is a text-only entry: ItemValue and StringId stay null, so DisplayTextOrderValue is
        /// null.
        /// </summary>
        public DropDownItem(string displayValue)
        {
            this.DisplayValue = displayValue;
        }

        public DropDownItem(ExportTypeToIfcOption exportTypeToIfcOption)
        {
            // For an int-backed enum, GetHashCode returns the member's numeric value. A member
            // declared as 2 therefore gives ItemValue 2, as the (int) casts further down do.
            this.ItemValue = exportTypeToIfcOption.GetHashCode();
            this.DisplayValue = exportTypeToIfcOption.GetDescription();
        }

        public DropDownItem(ArrowStyleType arrowStyle)
        {
            this.ItemValue = arrowStyle.GetHashCode();
            this.DisplayValue = arrowStyle.GetDescription();
        }

        public DropDownItem(DimensionLeaderType leaderType)
        {
            this.ItemValue = leaderType.GetHashCode();
            this.DisplayValue = leaderType.GetDescription();
        }

        public DropDownItem(ShowLeaderWhenTextMovesType showLeader)
        {
            this.ItemValue = showLeader.GetHashCode();
            this.DisplayValue = showLeader.GetDescription();
        }

        public DropDownItem(ReadConventionType readConvention)
        {
            this.ItemValue = readConvention.GetHashCode();
            this.DisplayValue = readConvention.GetDescription();
        }

        public DropDownItem(WitnessLineControlType witnessLineControl)
        {
            this.ItemValue = witnessLineControl.GetHashCode();
            this.DisplayValue = witnessLineControl.GetDescription();
        }

        public DropDownItem(InteriorTickMarkDisplayType interiorTickMark)
        {
            this.ItemValue = interiorTickMark.GetHashCode();
            this.DisplayValue = interiorTickMark.GetDescription();
        }

        public DropDownItem(TextBackgroundType textBackground)
        {
            this.ItemValue = textBackground.GetHashCode();
            this.DisplayValue = textBackground.GetDescription();
        }

        public DropDownItem(AlternateUnitsType alternateUnits)
        {
            this.ItemValue = alternateUnits.GetHashCode();
            this.DisplayValue = alternateUnits.GetDescription();
        }

        public DropDownItem(TextLocationType textLocation)
        {
            this.ItemValue = textLocation.GetHashCode();
            this.DisplayValue = textLocation.GetDescription();
        }

        public DropDownItem(EqualityWitnessDisplayType equalityWitnessDisplay)
        {
            this.ItemValue = equalityWitnessDisplay.GetHashCode();
            this.DisplayValue = equalityWitnessDisplay.GetDescription();
        }

        public DropDownItem(SymbolLocation symbolLocation)
        {
            this.ItemValue = symbolLocation.GetHashCode();
            this.DisplayValue = symbolLocation.GetDescription();
        }

        public DropDownItem(DimensionStringType dimensionString)
        {
            this.ItemValue = dimensionString.GetHashCode();
            this.DisplayValue = dimensionString.GetDescription();
        }

        public DropDownItem(ElevationBaseType baseType)
        {
            this.ItemValue = baseType.GetHashCode();
            this.DisplayValue = baseType.GetDescription();
        }

        public DropDownItem(BrokenSectionDisplayStyleType baseType)
        {
            this.ItemValue = baseType.GetHashCode();
            this.DisplayValue = baseType.GetDescription();
        }

        public DropDownItem(TextOrientationType textOrientation)
        {
            this.ItemValue = textOrientation.GetHashCode();
            this.DisplayValue = textOrientation.GetDescription();
        }

        public DropDownItem(SpotTextLocationType locationType)
        {
            this.ItemValue = locationType.GetHashCode();
            this.DisplayValue = locationType.GetDescription();
        }

        public DropDownItem(PrefixSuffixType prefixSuffix)
        {
            this.ItemValue = prefixSuffix.GetHashCode();
            this.DisplayValue = prefixSuffix.GetDescription();
        }

        public DropDownItem(CoordinateBaseType coordinateBase)
        {
            this.ItemValue = coordinateBase.GetHashCode();
            this.DisplayValue = coordinateBase.GetDescription();
        }

        public DropDownItem(TopBottomValueType topValue)
        {
            this.ItemValue = topValue.GetHashCode();
            this.DisplayValue = topValue.GetDescription();
        }

        public DropDownItem(SlopDirectionType slopDirection)
        {
            this.ItemValue = slopDirection.GetHashCode();
            this.DisplayValue = slopDirection.GetDescription();
        }

        public DropDownItem(CenterSegmentType centerSegment)
        {
            // The explicit cast stores the member's underlying number directly.
            this.ItemValue = (int)centerSegment;
            this.DisplayValue = centerSegment.GetDescription();
        }

        public DropDownItem(NonPlanViewSymbolType nonPlanViewSymbol)
        {
            this.ItemValue = (int)nonPlanViewSymbol;
            this.DisplayValue = nonPlanViewSymbol.GetDescription();
        }

        public DropDownItem(ViewportShowTitleOption showTitleOption)
        {
            this.ItemValue = showTitleOption.GetHashCode();
            this.DisplayValue = showTitleOption.GetDescription();
        }

        public string DisplayText
        {
            get { return this.DisplayValue; }
        }

        public string DisplayTextOrderValue
        {
            get
            {
                // Example: StringId null and ItemValue 3 give "3"; StringId "A" gives "A" whatever
                // ItemValue holds; both null give null.
                return StringId ?? ItemValue?.ToString();
            }
        }

        public bool MatchByValue(object value)
        {
            // The static Object.Equals compares the two values, so a match needs a string equal to
            // the key. Passing the int 3 to an item whose key is "3" returns false, and passing
            // null matches an item whose key is null.
            return Object.Equals(value, DisplayTextOrderValue);
        }
    }
}
