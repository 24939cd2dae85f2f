/*
 * Supplies fixed catalogs of parameters, each a KeyValuePair whose key is a negative long id and
 * whose value is a display label, grouped into ordered lists. Single parameters are static
 * properties, and the lists are assembled from them, so a parameter such as Color or LineWeight
 * appears in many lists with the same id and label. Most labels come from calling GetDescription
 * on a GuardianBuiltInParameter member, while one group uses string literals. Expression-bodied
 * members build fresh objects on every read, but FilledRegionParameterList and
 * LineStyleParameterList are settable properties initialised once and then shared.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using Soap.Models;
using static Soap.Extensions.EnumExtension;

#endregion

namespace Soap.Mapping.ClientModel.Factory
{
    /// <summary>
    /// Holds only static members, so it is used through the class name; an instance of it carries
    /// no state of its own.
    /// </summary>
    public  class GuardianParameterFactory
    {
        /// <summary>
        /// Auto-property with an initializer, so the list is built once during type initialization
        /// and the same instance is returned on every read; an Add or Remove through one reference
        /// is seen by all later readers, and the public setter can replace the whole list. Its
        /// items are expression-bodied properties, so declaration order does not matter. It mixes
        /// literal-label entries with LineWeight, whose label comes from GetDescription, so that
        /// call runs during type initialization and any exception it throws would surface as a
        /// TypeInitializationException on first use of the class.
        /// </summary>
        public static  List<KeyValuePair<long, string>> FilledRegionParameterList { get; set; } = new List<KeyValuePair<long, string>> { ForegroundFillPattern, ForegroundPatternColor, BackgroundFillPattern, BackgroundPatternColor, LineWeight, Masking, SectionShape, TypeImage, Model, Manufacturer, TypeComments, URL, Description, SectionNameKey, AssemblyDescription, AssemblyCode, TypeMark, Cost, ExportTypetoIFC, ExportTypetoIFCAs, TypeIFCPredefinedType, TypeIfcGUID };
        /// <summary>
        /// Literal-label group: the label is a fixed string rather than an enum description, so
        /// changes to GuardianBuiltInParameter descriptions do not affect these entries. Each read
        /// builds a new pair, but KeyValuePair is a struct, so two reads compare equal by key and
        /// value.
        /// </summary>
        public static KeyValuePair<long, string> AssemblyCode => new KeyValuePair<long, string>(-1002500, "Assembly Code");
        public static KeyValuePair<long, string> AssemblyDescription => new KeyValuePair<long, string>(-1002501, "Assembly Description");
        public static KeyValuePair<long, string> BackgroundFillPattern => new KeyValuePair<long, string>(-1002122, "Background Fill Pattern");
        public static KeyValuePair<long, string> BackgroundPatternColor => new KeyValuePair<long, string>(-1002124, "Background Pattern Color");
        public static KeyValuePair<long, string> Cost => new KeyValuePair<long, string>(-1001205, "Cost");
        public static KeyValuePair<long, string> Description => new KeyValuePair<long, string>(-1010103, "Description");
        public static KeyValuePair<long, string> ForegroundFillPattern => new KeyValuePair<long, string>(-1002121, "Foreground Fill Pattern");
        public static KeyValuePair<long, string> ForegroundPatternColor => new KeyValuePair<long, string>(-1002123, "Foreground Pattern Color");

        /// <summary>
        /// Manufacturer, like Model, TypeComments, URL and Description, appears only in
        /// FilledRegionParameterList among the lists here.
        /// </summary>
        public static KeyValuePair<long, string> Manufacturer => new KeyValuePair<long, string>(-1010108, "Manufacturer");

        /// <summary>
        /// Masking and the four fill-pattern and pattern-color entries above are likewise used only
        /// by FilledRegionParameterList.
        /// </summary>
        public static KeyValuePair<long, string> Masking => new KeyValuePair<long, string>(-1002125, "Masking");
        public static KeyValuePair<long, string> Model => new KeyValuePair<long, string>(-1010109, "Model");
        public static KeyValuePair<long, string> SectionNameKey => new KeyValuePair<long, string>(-1005554, "Section Name Key");
        public static KeyValuePair<long, string> SectionShape => new KeyValuePair<long, string>(-1005501, "Section Shape");
        public static KeyValuePair<long, string> TypeComments => new KeyValuePair<long, string>(-1010105, "Type Comments");
        public static KeyValuePair<long, string> TypeImage => new KeyValuePair<long, string>(-1152384, "Type Image");
        public static KeyValuePair<long, string> TypeMark => new KeyValuePair<long, string>(-1001405, "Type Mark");
        public static KeyValuePair<long, string> URL => new KeyValuePair<long, string>(-1010104, "URL");
        /// <summary>
        /// ExportTypetoIFC and TypeIfcGUID are also listed in GridParameterList and
        /// LevelParameterList, so a change to either alters three lists; ExportTypetoIFCAs and
        /// TypeIFCPredefinedType appear only in the filled-region list.
        /// </summary>
        public static KeyValuePair<long, string> ExportTypetoIFC => new KeyValuePair<long, string>(-1019013, "Export Type to IFC");
        public static KeyValuePair<long, string> ExportTypetoIFCAs => new KeyValuePair<long, string>(-1019015, "Export Type to IFC As");
        public static KeyValuePair<long, string> TypeIFCPredefinedType => new KeyValuePair<long, string>(-1019017, "Type IFC Predefined Type");
        public static KeyValuePair<long, string> TypeIfcGUID => new KeyValuePair<long, string>(-1019001, "Type IfcGUID");

        /// <summary>
        /// From here on the label is the result of GetDescription on a GuardianBuiltInParameter
        /// member, brought in by the static using of EnumExtension. Because the properties are
        /// expression-bodied, that call repeats on every read. Property names and enum members do
        /// not always match: ArrowWidthAngle reads LEADER_ARROW_WIDTH and FillTick reads
        /// ARROW_FILLED, so trace a label through its enum member, not the property name.
        /// </summary>
        public static KeyValuePair<long, string> ArrowClosed => new KeyValuePair<long, string>(-1006449, GuardianBuiltInParameter.ARROW_CLOSED.GetDescription());
        public static KeyValuePair<long, string> ArrowStyle => new KeyValuePair<long, string>(-1006413, GuardianBuiltInParameter.ARROW_TYPE.GetDescription());
        public static KeyValuePair<long, string> ArrowWidthAngle => new KeyValuePair<long, string>(-1006426, GuardianBuiltInParameter.LEADER_ARROW_WIDTH.GetDescription());
        public static KeyValuePair<long, string> FillTick => new KeyValuePair<long, string>(-1006425, GuardianBuiltInParameter.ARROW_FILLED.GetDescription());
        /// <summary>
        /// HeavyEndPenWeight and TickMarkCentered are listed only in ArrowheadParameterList.
        /// </summary>
        public static KeyValuePair<long, string> HeavyEndPenWeight => new KeyValuePair<long, string>(-1006447, GuardianBuiltInParameter.HEAVY_END_PEN.GetDescription());
        public static KeyValuePair<long, string> TickMarkCentered => new KeyValuePair<long, string>(-1006524, GuardianBuiltInParameter.ARROW_CENTERED.GetDescription());
        public static KeyValuePair<long, string> TickSize => new KeyValuePair<long, string>(-1006414, GuardianBuiltInParameter.ARROW_SIZE.GetDescription());
        public static KeyValuePair<long, string> ShoulderLength => new KeyValuePair<long, string>(-1006509, GuardianBuiltInParameter.DIM_LEADER_SHOULDER_LENGTH.GetDescription());
        public static KeyValuePair<long, string> TextLocation => new KeyValuePair<long, string>(-1006511, GuardianBuiltInParameter.DIM_TEXT_LOCATION_FOR_LEADER.GetDescription());
        public static KeyValuePair<long, string> LeaderType => new KeyValuePair<long, string>(-1006508, GuardianBuiltInParameter.DIM_LEADER_TYPE.GetDescription());
        public static KeyValuePair<long, string> WitnessLineControl => new KeyValuePair<long, string>(-1006432, GuardianBuiltInParameter.DIM_WITNS_LINE_CNTRL.GetDescription());
        public static KeyValuePair<long, string> CenterlinePattern => new KeyValuePair<long, string>(-1006434, GuardianBuiltInParameter.DIM_STYLE_CENTERLINE_PATTERN.GetDescription());
        /// <summary>
        /// LeaderTickMark reads DIM_STYLE_LEADER_TICK_MARK under id -1006514, while TickMark below
        /// reads DIM_LEADER_ARROWHEAD under -1006323; the angular, linear, diameter and radial
        /// lists carry both as separate entries.
        /// </summary>
        public static KeyValuePair<long, string> LeaderTickMark => new KeyValuePair<long, string>(-1006514, GuardianBuiltInParameter.DIM_STYLE_LEADER_TICK_MARK.GetDescription());
        public static KeyValuePair<long, string> TickMark => new KeyValuePair<long, string>(-1006323, GuardianBuiltInParameter.DIM_LEADER_ARROWHEAD.GetDescription());
        public static KeyValuePair<long, string> CenterlineTickMark => new KeyValuePair<long, string>(-1006445, GuardianBuiltInParameter.DIM_STYLE_CENTERLINE_TICK_MARK.GetDescription());
        public static KeyValuePair<long, string> InteriorTickMarkDisplay => new KeyValuePair<long, string>(-1006523, GuardianBuiltInParameter.INTERIOR_TICK_DISPLAY.GetDescription());
        public static KeyValuePair<long, string> ShowLeaderWhenTextMoves => new KeyValuePair<long, string>(-1006510, GuardianBuiltInParameter.DIM_LEADER_DISPLAY_CONDITION.GetDescription());
        public static KeyValuePair<long, string> ReadConvention => new KeyValuePair<long, string>(-1006448, GuardianBuiltInParameter.DIM_STYLE_READ_CONVENTION.GetDescription());
        /// <summary>
        /// TextBackground (id -1006429, DIM_TEXT_BACKGROUND) is the one used by the dimension
        /// lists; the text and tag-label lists use Background (id -1006314, TEXT_BACKGROUND)
        /// instead, so the two are not interchangeable.
        /// </summary>
        public static KeyValuePair<long, string> TextBackground => new KeyValuePair<long, string>(-1006429, GuardianBuiltInParameter.DIM_TEXT_BACKGROUND.GetDescription());
        public static KeyValuePair<long, string> AlternateUnits => new KeyValuePair<long, string>(-1006456, GuardianBuiltInParameter.ALTERNATE_UNITS.GetDescription());
        public static KeyValuePair<long, string> EqualityWitnessDisplay => new KeyValuePair<long, string>(-1006517, GuardianBuiltInParameter.EQUALITY_WITNESS_DISPLAY.GetDescription());
        public static KeyValuePair<long, string> TextFont => new KeyValuePair<long, string>(-1006300, GuardianBuiltInParameter.TEXT_FONT.GetDescription());
        public static KeyValuePair<long, string> EqualityTextAngular => new KeyValuePair<long, string>(-1006513, GuardianBuiltInParameter.EQUALITY_TEXT_FOR_ANGULAR_DIM.GetDescription());
        public static KeyValuePair<long, string> EqualityTextLinear => new KeyValuePair<long, string>(-1006512, GuardianBuiltInParameter.EQUALITY_TEXT_FOR_CONTINUOUS_LINEAR_DIM.GetDescription());
        public static KeyValuePair<long, string> AlternateUnitsPrefix => new KeyValuePair<long, string>(-1006518, GuardianBuiltInParameter.ALTERNATE_UNITS_PREFIX.GetDescription());
        public static KeyValuePair<long, string> AlternateUnitsSuffix => new KeyValuePair<long, string>(-1006519, GuardianBuiltInParameter.ALTERNATE_UNITS_SUFFIX.GetDescription());
        /// <summary>
        /// Color reads LINE_COLOR and is listed in the angular, linear, diameter, radial, three
        /// spot, text, level, tag-label and viewport lists; the grid list uses its own segment
        /// colors instead.
        /// </summary>
        public static KeyValuePair<long, string> Color => new KeyValuePair<long, string>(-1006304, GuardianBuiltInParameter.LINE_COLOR.GetDescription());
        /// <summary>
        /// LineWeight reads LINE_PEN and is listed in the filled-region, angular, linear, diameter,
        /// radial, text, level, tag-label and viewport lists; the spot lists use LeaderLineWeight
        /// instead.
        /// </summary>
        public static KeyValuePair<long, string> LineWeight => new KeyValuePair<long, string>(-1006303, GuardianBuiltInParameter.LINE_PEN.GetDescription());
        public static KeyValuePair<long, string> TickMarkLineWeight => new KeyValuePair<long, string>(-1006412, GuardianBuiltInParameter.TICK_MARK_PEN.GetDescription());
        public static KeyValuePair<long, string> InteriorTickMark => new KeyValuePair<long, string>(-1006464, GuardianBuiltInParameter.DIM_STYLE_INTERIOR_TICK_MARK.GetDescription());
        public static KeyValuePair<long, string> DiameterSymbolLocation => new KeyValuePair<long, string>(-1006998, GuardianBuiltInParameter.DIAMETER_SYMBOL_LOCATION.GetDescription());
        public static KeyValuePair<long, string> DiameterSymbolText => new KeyValuePair<long, string>(-1006999, GuardianBuiltInParameter.DIAMETER_SYMBOL_TEXT.GetDescription());
        public static KeyValuePair<long, string> RadialSymbolLocation => new KeyValuePair<long, string>(-1006408, GuardianBuiltInParameter.RADIUS_SYMBOL_LOCATION.GetDescription());
        public static KeyValuePair<long, string> RadialSymbolText => new KeyValuePair<long, string>(-1006997, GuardianBuiltInParameter.RADIUS_SYMBOL_TEXT.GetDescription());
        public static KeyValuePair<long, string> WitnessLineTickMark => new KeyValuePair<long, string>(-1006522, GuardianBuiltInParameter.WITNS_LINE_TICK_MARK.GetDescription());
        /// <summary>
        /// DimensionString is added only to LinearDimensionParameterList, where it is the first
        /// entry.
        /// </summary>
        public static KeyValuePair<long, string> DimensionString => new KeyValuePair<long, string>(-1006467, GuardianBuiltInParameter.LINEAR_DIM_TYPE.GetDescription());
        public static KeyValuePair<long, string> CenterlineSymbol => new KeyValuePair<long, string>(-1006430, GuardianBuiltInParameter.DIM_STYLE_CENTERLINE_SYMBOL.GetDescription());
        public static KeyValuePair<long, string> DimensionLineExtension => new KeyValuePair<long, string>(-1006431, GuardianBuiltInParameter.DIM_LINE_EXTENSION.GetDescription());
        public static KeyValuePair<long, string> WidthFactor => new KeyValuePair<long, string>(-1006327, GuardianBuiltInParameter.TEXT_WIDTH_SCALE.GetDescription());
        public static KeyValuePair<long, string> TextSize => new KeyValuePair<long, string>(-1006301, GuardianBuiltInParameter.TEXT_SIZE.GetDescription());
        public static KeyValuePair<long, string> FlippedDimensionLineExtension => new KeyValuePair<long, string>(-1006465, GuardianBuiltInParameter.DIM_STYLE_FLIPPED_DIM_LINE_EXTENSION.GetDescription());
        public static KeyValuePair<long, string> TextOffset => new KeyValuePair<long, string>(-1006401, GuardianBuiltInParameter.TEXT_DIST_TO_LINE.GetDescription());
        /// <summary>
        /// The linear unit-format pair is used by the linear, diameter, radial and the spot
        /// elevation and coordinate lists; the angular list uses the angular pair below and the
        /// slope list the slope pair.
        /// </summary>
        public static KeyValuePair<long, string> UnitsFormatLinear => new KeyValuePair<long, string>(-1006427, GuardianBuiltInParameter.DIM_STYLE_LINEAR_UNITS.GetDescription());
        public static KeyValuePair<long, string> AlternateUnitsFormatLinear => new KeyValuePair<long, string>(-1006454, GuardianBuiltInParameter.DIM_STYLE_LINEAR_UNITS_ALT.GetDescription());
        public static KeyValuePair<long, string> Bold => new KeyValuePair<long, string>(-1006311, GuardianBuiltInParameter.TEXT_STYLE_BOLD.GetDescription());
        public static KeyValuePair<long, string> Italic => new KeyValuePair<long, string>(-1006312, GuardianBuiltInParameter.TEXT_STYLE_ITALIC.GetDescription());
        public static KeyValuePair<long, string> Underline => new KeyValuePair<long, string>(-1006313, GuardianBuiltInParameter.TEXT_STYLE_UNDERLINE.GetDescription());
        public static KeyValuePair<long, string> SuppressSpace => new KeyValuePair<long, string>(-1006516, GuardianBuiltInParameter.DIM_STYLE_SUPPRESS_SPACES.GetDescription());
        public static KeyValuePair<long, string> CenterMarks => new KeyValuePair<long, string>(-1006406, GuardianBuiltInParameter.ARC_CENTER_MARK.GetDescription());
        public static KeyValuePair<long, string> CenterMarkSize => new KeyValuePair<long, string>(-1006407, GuardianBuiltInParameter.CENTER_MARK_SIZE.GetDescription());
        public static KeyValuePair<long, string> DimensionLineSnapDistance => new KeyValuePair<long, string>(-1006446, GuardianBuiltInParameter.DIM_STYLE_DIM_LINE_SNAP_DIST.GetDescription());
        /// <summary>
        /// WitnessLineLength reads DIM_WITNS_LINE_EXTENSION_BELOW, while WitnessLineExtension reads
        /// WITNS_LINE_EXTENSION; both sit side by side in the angular and linear lists under ids
        /// -1006433 and -1006404.
        /// </summary>
        public static KeyValuePair<long, string> WitnessLineLength => new KeyValuePair<long, string>(-1006433, GuardianBuiltInParameter.DIM_WITNS_LINE_EXTENSION_BELOW.GetDescription());
        public static KeyValuePair<long, string> WitnessLineGaptoElement => new KeyValuePair<long, string>(-1006405, GuardianBuiltInParameter.WITNS_LINE_GAP_TO_ELT.GetDescription());
        public static KeyValuePair<long, string> WitnessLineExtension => new KeyValuePair<long, string>(-1006404, GuardianBuiltInParameter.WITNS_LINE_EXTENSION.GetDescription());
        public static KeyValuePair<long, string> EqualityFormula => new KeyValuePair<long, string>(-1006515, GuardianBuiltInParameter.EQUALITY_FORMULA.GetDescription());
        public static KeyValuePair<long, string> AlternateUnitsFormatAngular => new KeyValuePair<long, string>(-1006460, GuardianBuiltInParameter.DIM_STYLE_ANGULAR_UNITS_ALT.GetDescription());
        public static KeyValuePair<long, string> UnitsFormatAngular => new KeyValuePair<long, string>(-1006428, GuardianBuiltInParameter.DIM_STYLE_ANGULAR_UNITS.GetDescription());
        public static KeyValuePair<long, string> ShowOpeningHeightLinear => new KeyValuePair<long, string>(-1006435, GuardianBuiltInParameter.DIM_STYLE_SHOW_OPENING_HT.GetDescription());
        public static KeyValuePair<long, string> OrdinateDimensionSettingsLinear => new KeyValuePair<long, string>(-1006468, GuardianBuiltInParameter.ORDINATE_DIM_SETTING.GetDescription());
        public static KeyValuePair<long, string> DimensionPrefix => new KeyValuePair<long, string>(-1006525, GuardianBuiltInParameter.DIM_PREFIX.GetDescription());
        public static KeyValuePair<long, string> DimensionSuffix => new KeyValuePair<long, string>(-1006526, GuardianBuiltInParameter.DIM_SUFFIX.GetDescription());
        /// <summary>
        /// Spot entries from here read SPOT_ELEV_ or SPOT_ members and are shared among the three
        /// spot lists, each list choosing its own subset.
        /// </summary>
        public static KeyValuePair<long, string> SpotElevationBase => new KeyValuePair<long, string>(-1006437, GuardianBuiltInParameter.SPOT_ELEV_BASE.GetDescription());
        public static KeyValuePair<long, string> RotateWithComponent => new KeyValuePair<long, string>(-1006470, GuardianBuiltInParameter.SPOT_ELEV_ROTATE_WITH_COMPONENT.GetDescription());
        /// <summary>
        /// SpotLeaderArrowhead, LeaderLineWeight and LeaderArrowheadLineWeight take the place of
        /// TickMark, LineWeight and TickMarkLineWeight in every spot list; LeaderLineWeight reads
        /// SPOT_ELEV_LINE_PEN and LeaderArrowheadLineWeight reads SPOT_ELEV_TICK_MARK_PEN.
        /// </summary>
        public static KeyValuePair<long, string> SpotLeaderArrowhead => new KeyValuePair<long, string>(-1006442, GuardianBuiltInParameter.SPOT_ELEV_LEADER_ARROWHEAD.GetDescription());
        public static KeyValuePair<long, string> LeaderLineWeight => new KeyValuePair<long, string>(-1006444, GuardianBuiltInParameter.SPOT_ELEV_LINE_PEN.GetDescription());
        public static KeyValuePair<long, string> LeaderArrowheadLineWeight => new KeyValuePair<long, string>(-1006443, GuardianBuiltInParameter.SPOT_ELEV_TICK_MARK_PEN.GetDescription());
        public static KeyValuePair<long, string> TextOrientation => new KeyValuePair<long, string>(-1006453, GuardianBuiltInParameter.SPOT_ELEV_TEXT_ORIENTATION.GetDescription());
        /// <summary>
        /// SpotTextLocation (-1006471) is separate from TextLocation (-1006511) used by the
        /// non-spot dimension lists.
        /// </summary>
        public static KeyValuePair<long, string> SpotTextLocation => new KeyValuePair<long, string>(-1006471, GuardianBuiltInParameter.SPOT_ELEV_TEXT_LOCATION.GetDescription());
        public static KeyValuePair<long, string> ElevationIndicator => new KeyValuePair<long, string>(-1006452, GuardianBuiltInParameter.SPOT_ELEV_IND_ELEVATION.GetDescription());
        public static KeyValuePair<long, string> ElevationIndicatorAsPrefixSuffix => new KeyValuePair<long, string>(-1006489, GuardianBuiltInParameter.SPOT_ELEV_IND_TYPE_ELEVATION.GetDescription());
        /// <summary>
        /// TopInticator and BottomInticator and their prefix/suffix forms are listed only in
        /// SpotElevationDimensionParameterList.
        /// </summary>
        public static KeyValuePair<long, string> TopInticator => new KeyValuePair<long, string>(-1006472, GuardianBuiltInParameter.SPOT_ELEV_IND_TOP.GetDescription());
        public static KeyValuePair<long, string> BottomInticator => new KeyValuePair<long, string>(-1006473, GuardianBuiltInParameter.SPOT_ELEV_IND_BOTTOM.GetDescription());
        public static KeyValuePair<long, string> TopIndicatorAsPrefixSuffix => new KeyValuePair<long, string>(-1006474, GuardianBuiltInParameter.SPOT_ELEV_IND_TYPE_TOP.GetDescription());
        public static KeyValuePair<long, string> BottomIndicatorAsPrefixSuffix => new KeyValuePair<long, string>(-1006475, GuardianBuiltInParameter.SPOT_ELEV_IND_TYPE_BOTTOM.GetDescription());
        public static KeyValuePair<long, string> CoordinateBase => new KeyValuePair<long, string>(-1006461, GuardianBuiltInParameter.SPOT_COORDINATE_BASE.GetDescription());
        /// <summary>
        /// TopValue, BottomValue and the north-south and east-west indicators are listed only in
        /// SpotCoordinateDimensionParameterList.
        /// </summary>
        public static KeyValuePair<long, string> TopValue => new KeyValuePair<long, string>(-1006455, GuardianBuiltInParameter.SPOT_ELEV_TOP_VALUE.GetDescription());
        public static KeyValuePair<long, string> BottomValue => new KeyValuePair<long, string>(-1006457, GuardianBuiltInParameter.SPOT_ELEV_BOT_VALUE.GetDescription());
        public static KeyValuePair<long, string> NorthSouthIndicator => new KeyValuePair<long, string>(-1006450, GuardianBuiltInParameter.SPOT_ELEV_IND_NS.GetDescription());
        public static KeyValuePair<long, string> EastWestIndicator => new KeyValuePair<long, string>(-1006451, GuardianBuiltInParameter.SPOT_ELEV_IND_EW.GetDescription());
        public static KeyValuePair<long, string> IndicatorAsPrefixSuffix => new KeyValuePair<long, string>(-1006458, GuardianBuiltInParameter.SPOT_ELEV_IND_TYPE.GetDescription());
        public static KeyValuePair<long, string> SlopDirection => new KeyValuePair<long, string>(-1006492, GuardianBuiltInParameter.SPOT_SLOPE_SLOPE_DIRECTION.GetDescription());
        public static KeyValuePair<long, string> TextOffsetFromLeader => new KeyValuePair<long, string>(-1006462, GuardianBuiltInParameter.SPOT_TEXT_FROM_LEADER.GetDescription());
        public static KeyValuePair<long, string> TextOffsetFromSymbol => new KeyValuePair<long, string>(-1006439, GuardianBuiltInParameter.SPOT_ELEV_TEXT_HORIZ_OFFSET.GetDescription());
        public static KeyValuePair<long, string> SpotSymbol => new KeyValuePair<long, string>(-1006436, GuardianBuiltInParameter.SPOT_ELEV_SYMBOL.GetDescription());
        /// <summary>
        /// Has no access modifier, so it is private: outside code cannot read it directly and only
        /// receives it as an item of SpotCoordinateDimensionParameterList.
        /// </summary>
        static KeyValuePair<long, string> IncludeElevation => new KeyValuePair<long, string>(-1006488, GuardianBuiltInParameter.SPOT_COORDINATE_INCLUDE_ELEVATION.GetDescription());
        /// <summary>
        /// LeaderLineLength and the two slope unit formats are used only by
        /// SpotSlopeDimensionParameterList.
        /// </summary>
        public static KeyValuePair<long, string> LeaderLineLength => new KeyValuePair<long, string>(-1150152, GuardianBuiltInParameter.SPOT_SLOPE_LEADER_LENGTH.GetDescription());
        public static KeyValuePair<long, string> UnitsFormatSlope => new KeyValuePair<long, string>(-1150154, GuardianBuiltInParameter.SPOT_DIM_STYLE_SLOPE_UNITS.GetDescription());
        public static KeyValuePair<long, string> AlternateUnitsFormatSlope => new KeyValuePair<long, string>(-1150143, GuardianBuiltInParameter.SPOT_DIM_STYLE_SLOPE_UNITS_ALT.GetDescription());
        /// <summary>
        /// Background, ShowBorder and LeaderBorderOffset are shared by TextParameterList and
        /// TagLabelParameterList.
        /// </summary>
        public static KeyValuePair<long, string> Background => new KeyValuePair<long, string>(-1006314, GuardianBuiltInParameter.TEXT_BACKGROUND.GetDescription());
        public static KeyValuePair<long, string> ShowBorder => new KeyValuePair<long, string>(-1150213, GuardianBuiltInParameter.TEXT_BOX_VISIBILITY.GetDescription());
        public static KeyValuePair<long, string> LeaderBorderOffset => new KeyValuePair<long, string>(-1006501, GuardianBuiltInParameter.LEADER_OFFSET_SHEET.GetDescription());
        /// <summary>
        /// TextLeaderArrowhead reads LEADER_ARROWHEAD and is the single entry that
        /// TextParameterList has and TagLabelParameterList lacks.
        /// </summary>
        public static KeyValuePair<long, string> TextLeaderArrowhead => new KeyValuePair<long, string>(-1006315, GuardianBuiltInParameter.LEADER_ARROWHEAD.GetDescription());
        public static KeyValuePair<long, string> TabSize => new KeyValuePair<long, string>(-1006326, GuardianBuiltInParameter.TEXT_TAB_SIZE.GetDescription());
        /// <summary>
        /// Grid entries read GRID_ members and are used only by GridParameterList.
        /// </summary>
        public static KeyValuePair<long, string> GridSymbol => new KeyValuePair<long, string>(-1006700, GuardianBuiltInParameter.GRID_HEAD_TAG.GetDescription());
        public static KeyValuePair<long, string> CenterSegment => new KeyValuePair<long, string>(-1006704, GuardianBuiltInParameter.GRID_CENTER_SEGMENT_STYLE.GetDescription());
        public static KeyValuePair<long, string> CenterSegmentWeight => new KeyValuePair<long, string>(-1006705, GuardianBuiltInParameter.GRID_CENTER_SEGMENT_WEIGHT.GetDescription());
        public static KeyValuePair<long, string> CenterSegmentColor => new KeyValuePair<long, string>(-1006706, GuardianBuiltInParameter.GRID_CENTER_SEGMENT_COLOR.GetDescription());
        public static KeyValuePair<long, string> CenterSegmentPattern => new KeyValuePair<long, string>(-1006707, GuardianBuiltInParameter.GRID_CENTER_SEGMENT_PATTERN.GetDescription());
        public static KeyValuePair<long, string> EndSegmentWeight => new KeyValuePair<long, string>(-1006708, GuardianBuiltInParameter.GRID_END_SEGMENT_WEIGHT.GetDescription());
        public static KeyValuePair<long, string> EndSegmentColor => new KeyValuePair<long, string>(-1006709, GuardianBuiltInParameter.GRID_END_SEGMENT_COLOR.GetDescription());
        public static KeyValuePair<long, string> EndSegmentPattern => new KeyValuePair<long, string>(-1006710, GuardianBuiltInParameter.GRID_END_SEGMENT_PATTERN.GetDescription());
        public static KeyValuePair<long, string> EndSegmentLength => new KeyValuePair<long, string>(-1006711, GuardianBuiltInParameter.GRID_END_SEGMENTS_LENGTH.GetDescription());
        /// <summary>
        /// Plan-view symbol ends take ids -1008004 for end one and -1008005 for end two, ascending
        /// with the end number.
        /// </summary>
        public static KeyValuePair<long, string> PlanViewSymbolEndOne => new KeyValuePair<long, string>(-1008004, GuardianBuiltInParameter.GRID_BUBBLE_END_1.GetDescription());
        public static KeyValuePair<long, string> PlanViewSymbolEndTwo => new KeyValuePair<long, string>(-1008005, GuardianBuiltInParameter.GRID_BUBBLE_END_2.GetDescription());
        public static KeyValuePair<long, string> NonPlanViewSymbol => new KeyValuePair<long, string>(-1008003, GuardianBuiltInParameter.DATUM_BUBBLE_LOCATION_IN_ELEV.GetDescription());
        public static KeyValuePair<long, string> LevelElevationBase => new KeyValuePair<long, string>(-1007109, GuardianBuiltInParameter.LEVEL_RELATIVE_BASE_TYPE.GetDescription());
        public static KeyValuePair<long, string> LevelSymbol => new KeyValuePair<long, string>(-1007100, GuardianBuiltInParameter.LEVEL_HEAD_TAG.GetDescription());
        /// <summary>
        /// Here end one is -1008002 and end two is -1008001, the reverse of the plan-view pair, so
        /// ids cannot be assumed to rise with the end number.
        /// </summary>
        public static KeyValuePair<long, string> SymbolEndOneDefault => new KeyValuePair<long, string>(-1008002, GuardianBuiltInParameter.DATUM_BUBBLE_END_1.GetDescription());
        public static KeyValuePair<long, string> SymbolEndTwoDefault => new KeyValuePair<long, string>(-1008001, GuardianBuiltInParameter.DATUM_BUBBLE_END_2.GetDescription());
        /// <summary>
        /// Section, elevation, callout, view-reference, multi-reference and viewport entries each
        /// feed only their own small list below.
        /// </summary>
        public static KeyValuePair<long, string> SectionHead => new KeyValuePair<long, string>(-1006600, GuardianBuiltInParameter.SECTION_ATTR_HEAD_TAG.GetDescription());
        public static KeyValuePair<long, string> SectionTail => new KeyValuePair<long, string>(-1006608, GuardianBuiltInParameter.SECTION_ATTR_TAIL_TAG.GetDescription());
        public static KeyValuePair<long, string> BrokenSectionDisplayStyle => new KeyValuePair<long, string>(-1006615, GuardianBuiltInParameter.SECTION_BROKEN_DISPLAY_STYLE.GetDescription());
        public static KeyValuePair<long, string> ElevationMark => new KeyValuePair<long, string>(-1007610, GuardianBuiltInParameter.ELEV_SYMBOL_ID.GetDescription());
        public static KeyValuePair<long, string> CalloutHead => new KeyValuePair<long, string>(-1008200, GuardianBuiltInParameter.CALLOUT_ATTR_HEAD_TAG.GetDescription());
        public static KeyValuePair<long, string> CornerRadius => new KeyValuePair<long, string>(-1008201, GuardianBuiltInParameter.CALLOUT_CORNER_SHEET_RADIUS.GetDescription());
        public static KeyValuePair<long, string> ViewReferenceTag => new KeyValuePair<long, string>(-1140756, GuardianBuiltInParameter.REFERENCE_VIEWER_ATTR_TAG.GetDescription());
        public static KeyValuePair<long, string> ReferenceCategory => new KeyValuePair<long, string>(-1007050, GuardianBuiltInParameter.MULTI_REFERENCE_ANNOTATION_REFERENCE_CATEGORY.GetDescription());
        public static KeyValuePair<long, string> TagFamily => new KeyValuePair<long, string>(-1007051, GuardianBuiltInParameter.MULTI_REFERENCE_ANNOTATION_TAG_TYPE.GetDescription());
        public static KeyValuePair<long, string> GroupMatchingTagHeads => new KeyValuePair<long, string>(-1007052, GuardianBuiltInParameter.MULTI_REFERENCE_ANNOTATION_GROUP_TAG_HEADS.GetDescription());
        public static KeyValuePair<long, string> DimensionStyle => new KeyValuePair<long, string>(-1007053, GuardianBuiltInParameter.MULTI_REFERENCE_ANNOTATION_DIMENSION_STYLE.GetDescription());
        public static KeyValuePair<long, string> ShowDimensionText => new KeyValuePair<long, string>(-1007054, GuardianBuiltInParameter.MULTI_REFERENCE_ANNOTATION_SHOW_DIMENSION_TEXT.GetDescription());
        public static KeyValuePair<long, string> Title => new KeyValuePair<long, string>(-1005250, GuardianBuiltInParameter.VIEWPORT_ATTR_LABEL_TAG.GetDescription());
        public static KeyValuePair<long, string> ShowTitle => new KeyValuePair<long, string>(-1005251, GuardianBuiltInParameter.VIEWPORT_ATTR_SHOW_LABEL.GetDescription());
        public static KeyValuePair<long, string> ShowExtensionLine => new KeyValuePair<long, string>(-1005252, GuardianBuiltInParameter.VIEWPORT_ATTR_SHOW_EXTENSION_LINE.GetDescription());
        public static KeyValuePair<long, string> PreserveTitlePosition => new KeyValuePair<long, string>(-1005211, GuardianBuiltInParameter.VIEWPORT_ATTR_PRESERVE_TITLE_POSITION.GetDescription());
        /// <summary>
        /// Expression-bodied, so every read builds a new List with new pairs: with var a =
        /// ArrowheadParameterList; a.Clear(); a later read of ArrowheadParameterList still has its
        /// 7 entries. Callers may therefore modify what they get without affecting others, and
        /// entry order is the order written here.
        /// </summary>
        public static List<KeyValuePair<long, string>> ArrowheadParameterList => new List<KeyValuePair<long, string>>
        {
            ArrowStyle,
            FillTick,
            ArrowClosed,
            ArrowWidthAngle,
            TickSize,
            HeavyEndPenWeight,
            TickMarkCentered
        };

        /// <summary>
        /// Angular dimension catalog of 41 entries. It shares its leader, tick, witness-line,
        /// centerline, interior-tick, text and equality entries with the linear list but uses the
        /// angular unit formats and EqualityTextAngular. A new List is built on every read.
        /// </summary>
        public static List<KeyValuePair<long, string>> AngularDimensionParameterList => new List<KeyValuePair<long, string>>
        {
            LeaderType,
            ShoulderLength,
            LeaderTickMark,
            ShowLeaderWhenTextMoves,
            TickMark,
            LineWeight,
            TickMarkLineWeight,
            DimensionLineExtension,
            FlippedDimensionLineExtension,
            WitnessLineControl,
            WitnessLineLength,
            WitnessLineGaptoElement,
            WitnessLineExtension,
            CenterlineSymbol,
            CenterlinePattern,
            CenterlineTickMark,
            InteriorTickMarkDisplay,
            InteriorTickMark,
            Color,
            DimensionLineSnapDistance,
            WidthFactor,
            Underline,
            Italic,
            Bold,
            TextSize,
            TextOffset,
            ReadConvention,
            TextFont,
            TextBackground,
            UnitsFormatAngular,
            AlternateUnits,
            AlternateUnitsFormatAngular,
            AlternateUnitsPrefix,
            AlternateUnitsSuffix,
            TextLocation,
            SuppressSpace,
            EqualityTextAngular,
            EqualityFormula,
            EqualityWitnessDisplay,
            DimensionPrefix,
            DimensionSuffix
        };

        /// <summary>
        /// Linear dimension catalog: the angular list's entries in the same relative order, plus
        /// four more (DimensionString first, WitnessLineTickMark, OrdinateDimensionSettingsLinear,
        /// ShowOpeningHeightLinear), with the linear unit formats and EqualityTextLinear in place
        /// of the angular ones, giving 45 entries.
        /// </summary>
        public static List<KeyValuePair<long, string>> LinearDimensionParameterList => new List<KeyValuePair<long, string>>
        {
            DimensionString,
            LeaderType,
            ShoulderLength,
            LeaderTickMark,
            ShowLeaderWhenTextMoves,
            TickMark,
            LineWeight,
            TickMarkLineWeight,
            DimensionLineExtension,
            FlippedDimensionLineExtension,
            WitnessLineControl,
            WitnessLineLength,
            WitnessLineGaptoElement,
            WitnessLineExtension,
            WitnessLineTickMark,
            CenterlineSymbol,
            CenterlinePattern,
            CenterlineTickMark,
            InteriorTickMarkDisplay,
            InteriorTickMark,
            OrdinateDimensionSettingsLinear,
            Color,
            DimensionLineSnapDistance,
            WidthFactor,
            Underline,
            Italic,
            Bold,
            TextSize,
            TextOffset,
            ReadConvention,
            TextFont,
            TextBackground,
            UnitsFormatLinear,
            AlternateUnits,
            AlternateUnitsFormatLinear,
            AlternateUnitsPrefix,
            AlternateUnitsSuffix,
            TextLocation,
            ShowOpeningHeightLinear,
            SuppressSpace,
            EqualityTextLinear,
            EqualityFormula,
            EqualityWitnessDisplay,
            DimensionPrefix,
            DimensionSuffix
        };

        /// <summary>
        /// Diameter dimension catalog: no witness-line, centerline, interior-tick, snap-distance or
        /// equality entries; it adds CenterMarks, CenterMarkSize and the two diameter-symbol
        /// entries and uses the linear unit formats. Bold, Italic and Underline follow
        /// AlternateUnitsSuffix here.
        /// </summary>
        public static List<KeyValuePair<long, string>> DiameterDimensionParameterList => new List<KeyValuePair<long, string>>
        {

            LeaderType,
            ShoulderLength,
            LeaderTickMark,
            ShowLeaderWhenTextMoves,
            TickMark,
            LineWeight,
            TickMarkLineWeight,
            DimensionLineExtension,
            FlippedDimensionLineExtension,
            Color,
            WidthFactor,
            TextSize,
            TextOffset,
            ReadConvention,
            TextFont,
            TextBackground,
            UnitsFormatLinear,
            AlternateUnits,
            AlternateUnitsFormatLinear,
            AlternateUnitsPrefix,
            AlternateUnitsSuffix,
            Bold,
            Italic,
            Underline,
            TextLocation,
            SuppressSpace,
            CenterMarks,
            CenterMarkSize,
            DiameterSymbolLocation,
            DiameterSymbolText,
            DimensionPrefix,
            DimensionSuffix
        };

        /// <summary>
        /// Radial dimension catalog: the same 32 entries as the diameter list with the radial
        /// symbol pair in place of the diameter pair, but Underline, Italic and Bold follow
        /// WidthFactor, so position-based code cannot assume the two lists line up index for index.
        /// </summary>
        public static List<KeyValuePair<long, string>> RadialDimensionParameterList => new List<KeyValuePair<long, string>>
        {
            LeaderType,
            ShoulderLength,
            LeaderTickMark,
            ShowLeaderWhenTextMoves,
            TickMark,
            LineWeight,
            TickMarkLineWeight,
            DimensionLineExtension,
            FlippedDimensionLineExtension,
            Color,
            WidthFactor,
            Underline,
            Italic,
            Bold,
            TextSize,
            TextOffset,
            ReadConvention,
            TextFont,
            TextBackground,
            UnitsFormatLinear,
            AlternateUnits,
            AlternateUnitsFormatLinear,
            AlternateUnitsPrefix,
            AlternateUnitsSuffix,
            TextLocation,
            SuppressSpace,
            CenterMarks,
            CenterMarkSize,
            RadialSymbolLocation,
            RadialSymbolText,
            DimensionPrefix,
            DimensionSuffix
        };

        /// <summary>
        /// Spot elevation catalog: starts from SpotElevationBase and uses the spot leader entries
        /// instead of the dimension tick entries. It ends with the elevation, top and bottom
        /// indicators and their prefix/suffix forms. A new List is built on every read.
        /// </summary>
        public static List<KeyValuePair<long, string>> SpotElevationDimensionParameterList => new List<KeyValuePair<long, string>>
        {
            SpotElevationBase,
            RotateWithComponent,
            SpotLeaderArrowhead,
            LeaderLineWeight,
            LeaderArrowheadLineWeight,
            Color,
            SpotSymbol,

            WidthFactor,
            Underline,
            Italic,
            Bold,
            SuppressSpace,
            TextSize,
            TextOffsetFromLeader,
            TextFont,
            TextBackground,
            UnitsFormatLinear,
            AlternateUnits,
            AlternateUnitsFormatLinear,
            AlternateUnitsPrefix,
            AlternateUnitsSuffix,
            TextOffsetFromSymbol,
            TextOrientation,
            SpotTextLocation,
            ElevationIndicator,
            ElevationIndicatorAsPrefixSuffix,
            TopInticator,
            BottomInticator,
            TopIndicatorAsPrefixSuffix,
            BottomIndicatorAsPrefixSuffix
        };

        /// <summary>
        /// Spot coordinate catalog: starts from CoordinateBase and shares the leader, symbol, text
        /// and unit entries of the spot elevation list up to ElevationIndicator, then adds top and
        /// bottom values, north-south and east-west indicators, the private IncludeElevation and
        /// IndicatorAsPrefixSuffix.
        /// </summary>
        public static List<KeyValuePair<long, string>> SpotCoordinateDimensionParameterList => new List<KeyValuePair<long, string>>
        {
            CoordinateBase,
            RotateWithComponent,
            SpotLeaderArrowhead,
            LeaderLineWeight,
            LeaderArrowheadLineWeight,
            Color,
            SpotSymbol,

            WidthFactor,
            Underline,
            Italic,
            Bold,
            SuppressSpace,
            TextSize,
            TextOffsetFromLeader,
            TextFont,
            TextBackground,
            UnitsFormatLinear,
            AlternateUnits,
            AlternateUnitsFormatLinear,
            AlternateUnitsPrefix,
            AlternateUnitsSuffix,
            TextOffsetFromSymbol,
            TextOrientation,
            SpotTextLocation,
            ElevationIndicator,
            TopValue,
            BottomValue,
            NorthSouthIndicator,
            EastWestIndicator,
            IncludeElevation,
            IndicatorAsPrefixSuffix
        };

        /// <summary>
        /// Spot slope catalog: has no base, SpotSymbol or indicator entries; it adds SlopDirection
        /// and LeaderLineLength and uses the slope unit formats with the shared alternate-unit
        /// prefix and suffix.
        /// </summary>
        public static List<KeyValuePair<long, string>> SpotSlopeDimensionParameterList => new List<KeyValuePair<long, string>>
        {
            RotateWithComponent,
            SpotLeaderArrowhead,
            LeaderLineWeight,
            LeaderArrowheadLineWeight,
            Color,
            SlopDirection,
            LeaderLineLength,
            WidthFactor,
            Underline,
            Italic,
            Bold,
            SuppressSpace,
            TextSize,
            TextOffsetFromLeader,
            TextFont,
            TextBackground,
            UnitsFormatSlope,
            AlternateUnits,
            AlternateUnitsFormatSlope,
            AlternateUnitsPrefix,
            AlternateUnitsSuffix
        };

        /// <summary>
        /// Text catalog: a new List on each read; it equals TagLabelParameterList with
        /// TextLeaderArrowhead inserted after LeaderBorderOffset.
        /// </summary>
        public static List<KeyValuePair<long, string>> TextParameterList => new List<KeyValuePair<long, string>>
        {
            Color,
            LineWeight,
            Background,
            ShowBorder,
            LeaderBorderOffset,
            TextLeaderArrowhead,
            TextFont,
            TextSize,
            TabSize,
            Bold,
            Italic,
            Underline,
            WidthFactor
        };

        /// <summary>
        /// Grid catalog: built from segment-specific style entries rather than the shared Color and
        /// LineWeight, and it ends with the two literal-label IFC entries.
        /// </summary>
        public static List<KeyValuePair<long, string>> GridParameterList => new List<KeyValuePair<long, string>>
        {
            GridSymbol,
            CenterSegment,
            CenterSegmentWeight,
            CenterSegmentColor,
            CenterSegmentPattern,
            EndSegmentWeight,
            EndSegmentColor,
            EndSegmentPattern,
            EndSegmentLength,
            PlanViewSymbolEndOne,
            PlanViewSymbolEndTwo,
            NonPlanViewSymbol,
            ExportTypetoIFC,
            TypeIfcGUID
        };

        /// <summary>
        /// Level catalog: LinePattern is declared near the end of the class, which is fine because
        /// each reference is a property call evaluated when this list is read.
        /// </summary>
        public static List<KeyValuePair<long, string>> LevelParameterList => new List<KeyValuePair<long, string>>
        {
            LevelElevationBase,
            LineWeight,
            Color,
            LinePattern,
            LevelSymbol,
            SymbolEndOneDefault,
            SymbolEndTwoDefault,
            ExportTypetoIFC,
            TypeIfcGUID
        };

        /// <summary>
        /// Section tag catalog with three entries, rebuilt on each read like the other
        /// expression-bodied lists.
        /// </summary>
        public static List<KeyValuePair<long, string>> SectionTagParameterList => new List<KeyValuePair<long, string>>
        {
            SectionHead,
            SectionTail,
            BrokenSectionDisplayStyle
        };

        /// <summary>
        /// Elevation tag catalog holding only ElevationMark.
        /// </summary>
        public static List<KeyValuePair<long, string>> ElevationTagParameterList => new List<KeyValuePair<long, string>>
        {
            ElevationMark
        };

        /// <summary>
        /// Callout tag catalog of two entries: the head tag and the corner radius.
        /// </summary>
        public static List<KeyValuePair<long, string>> CalloutTagParameterList => new List<KeyValuePair<long, string>>
        {
            CalloutHead,
            CornerRadius
        };

        /// <summary>
        /// View reference catalog holding only ViewReferenceTag.
        /// </summary>
        public static List<KeyValuePair<long, string>> ViewReferenceParameterList => new List<KeyValuePair<long, string>>
        {
            ViewReferenceTag
        };

        /// <summary>
        /// Catalog whose five entries all read MULTI_REFERENCE_ANNOTATION_ members.
        /// </summary>
        public static List<KeyValuePair<long, string>> MultiRebarAnnotationParameterList => new List<KeyValuePair<long, string>>
        {
            ReferenceCategory,
            TagFamily,
            GroupMatchingTagHeads,
            DimensionStyle,
            ShowDimensionText
        };

        /// <summary>
        /// Tag label catalog: the text catalog without TextLeaderArrowhead, in the same order.
        /// </summary>
        public static List<KeyValuePair<long, string>> TagLabelParameterList => new List<KeyValuePair<long, string>>
        {
            Color,
            LineWeight,
            Background,
            ShowBorder,
            LeaderBorderOffset,
            TextFont,
            TextSize,
            TabSize,
            Bold,
            Italic,
            Underline,
            WidthFactor
        };

        /// <summary>
        /// Viewport catalog: the four title and extension-line entries followed by the shared
        /// LineWeight, Color and LinePattern.
        /// </summary>
        public static List<KeyValuePair<long, string>> ViewportParameterList => new List<KeyValuePair<long, string>>
        {
            Title,
            ShowTitle,
            ShowExtensionLine,
            PreserveTitlePosition,
            LineWeight,
            Color,
            LinePattern
        };

        /// <summary>
        /// Declared after LevelParameterList and ViewportParameterList that use it; this works
        /// because each of those is evaluated at read time, and the initializer below calls this
        /// getter, which needs no prior static state.
        /// </summary>
        public static KeyValuePair<long, string> LinePattern => new KeyValuePair<long, string>(-1006305, GuardianBuiltInParameter.LINE_PATTERN.GetDescription());
      
        /// <summary>
        /// Like FilledRegionParameterList, an auto-property initialised once during type
        /// initialization: every read returns the same single-entry list, changes through any
        /// reference are shared, and the setter can replace it. Building it calls GetDescription on
        /// LINE_PATTERN at that point.
        /// </summary>
        public static  List<KeyValuePair<long, string>> LineStyleParameterList { get; set; } = new List<KeyValuePair<long, string>> 
        { 
            LinePattern
        };
    }
}
