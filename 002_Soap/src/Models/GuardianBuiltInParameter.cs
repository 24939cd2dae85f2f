/*
 * Pairs each built-in family parameter with a fixed negative integer and a display label held in
 * the standard Description attribute. Members fall into three blocks: an IFC-export block, a block
 * of general family and type fields, and a graphics block covering tick marks, dimensions, spot
 * dimensions, text, grids, levels, view tags and viewports. No member is 0, so
 * default(GuardianBuiltInParameter), for example an unset field, matches no named parameter, and
 * ToString on it yields "0". Several labels repeat across members, so a label alone cannot always
 * pick a single member.
 */
using System.ComponentModel;

namespace Soap.Models;

/// <summary>
/// A shared, cross-API enumeration of a family's built-in parameter.
/// </summary>
public enum GuardianBuiltInParameter
{
    #region IFC exporting

    /// <summary>
    /// The IFC block counts upward by one from -1019017 to -1019000, eighteen members in all, so it
    /// is in strict numeric order, unlike the rest of the enum.
    /// </summary>
    [Description("Type IFC Predefined Type")]
    IFC_EXPORT_PREDEFINEDTYPE_TYPE = -1019017,

    [Description("IFC Predefined Type")]
    IFC_EXPORT_PREDEFINEDTYPE = -1019016,

    [Description("Export Type to IFC As")]
    IFC_EXPORT_ELEMENT_TYPE_AS = -1019015,

    [Description("Export to IFC As")]
    IFC_EXPORT_ELEMENT_AS = -1019014,

    [Description("Export Type to IFC")]
    IFC_EXPORT_ELEMENT_TYPE = -1019013,

    [Description("Export to IFC")]
    IFC_EXPORT_ELEMENT = -1019012,

    [Description("IfcOrganization")]
    IFC_ORGANIZATION = -1019011,

    [Description("IfcApplicationVersion")]
    IFC_APPLICATION_VERSION = -1019010,

    [Description("IfcApplicationName")]
    IFC_APPLICATION_NAME = -1019009,

    [Description("Organization Name")]
    PROJECT_ORGANIZATION_NAME = -1019008,

    [Description("Organization Description")]
    PROJECT_ORGANIZATION_DESCRIPTION = -1019007,

    [Description("Building Name")]
    PROJECT_BUILDING_NAME = -1019006,

    [Description("Author")]
    PROJECT_AUTHOR = -1019005,

    [Description("IfcSite GUID")]
    IFC_SITE_GUID = -1019004,

    [Description("IfcBuilding GUID")]
    IFC_BUILDING_GUID = -1019003,

    [Description("IfcProject GUID")]
    IFC_PROJECT_GUID = -1019002,

    [Description("Type IfcGUID")]
    IFC_TYPE_GUID = -1019001,

    [Description("IfcGUID")]
    IFC_GUID = -1019000,

    #endregion

    /// <summary>
    /// From here to the Graphics region, members are listed alphabetically by Description rather
    /// than by number. Assembly Code (-1002500) comes before Assembly Description (-1002501), and
    /// Cost (-1001205) sits between Background Pattern Color and Description.
    /// </summary>
    [Description("Assembly Code")]
    UNIFORMAT_CODE = -1002500,

    [Description("Assembly Description")]
    UNIFORMAT_DESCRIPTION = -1002501,

    /// <summary>
    /// Foreground and background entries interleave by number: foreground pattern -1002121,
    /// background pattern -1002122, foreground color -1002123, background color -1002124, then
    /// Masking at -1002125.
    /// </summary>
    [Description("Background Fill Pattern")]
    BACKGROUND_DRAFT_PATTERN_ID_PARAM = -1002122,

    [Description("Background Pattern Color")]
    BACKGROUND_PATTERN_COLOR_PARAM = -1002124,

    /// <summary>
    /// The label is the general "Cost" although the name carries a door prefix; lookups by name
    /// must use DOOR_COST.
    /// </summary>
    [Description("Cost")]
    DOOR_COST = -1001205,

    [Description("Description")]
    ALL_MODEL_DESCRIPTION = -1010103,

    [Description("Foreground Fill Pattern")]
    FOREGROUND_ANY_PATTERN_ID_PARAM = -1002121,

    [Description("Foreground Pattern Color")]
    FOREGROUND_PATTERN_COLOR_PARAM = -1002123,

    [Description("Manufacturer")]
    ALL_MODEL_MANUFACTURER = -1010108,

    [Description("Masking")]
    FILLED_REGION_MASKING = -1002125,

    [Description("Model")]
    ALL_MODEL_MODEL = -1010109,

    [Description("Section Name Key")]
    STRUCTURAL_SECTION_NAME_KEY = -1005554,

    [Description("Section Shape")]
    STRUCTURAL_SECTION_SHAPE = -1005501,

    [Description("Type Comments")]
    ALL_MODEL_TYPE_COMMENTS = -1010105,

    /// <summary>
    /// This number lies far from its neighbours, which are in the -1001xxx to -1010xxx range, so
    /// numeric ranges cannot tell the blocks apart. The same holds for the -1150xxx spot slope and
    /// text entries and the -1140756 view reference entry.
    /// </summary>
    [Description("Type Image")]
    ALL_MODEL_TYPE_IMAGE = -1152384,

    /// <summary>
    /// Labelled "Type Mark" although the name refers to a window; name-based code must use
    /// WINDOW_TYPE_ID.
    /// </summary>
    [Description("Type Mark")]
    WINDOW_TYPE_ID = -1001405,

    [Description("URL")]
    ALL_MODEL_URL = -1010104,

    #region Graphics

    /// <summary>
    /// Unlike the block above, the graphics members are grouped by style kind, not sorted by label.
    /// For example, Arrow Width Angle is followed by Fill Tick and then Heavy End Pen Weight.
    /// </summary>
    [Description("Arrow Closed")]
    ARROW_CLOSED = -1006449,

    [Description("Arrow Style")]
    ARROW_TYPE = -1006413,

    [Description("Arrow Width Angle")]
    LEADER_ARROW_WIDTH = -1006426,

    [Description("Fill Tick")]
    ARROW_FILLED = -1006425,

    [Description("Heavy End Pen Weight")]
    HEAVY_END_PEN = -1006447,

    [Description("Tick Mark Centered")]
    ARROW_CENTERED = -1006524,

    [Description("Tick Size")]
    ARROW_SIZE = -1006414,

    [Description("Alternate Units")]
    ALTERNATE_UNITS = -1006456,

    [Description("Alternate Units Prefix")]
    ALTERNATE_UNITS_PREFIX = -1006518,

    [Description("Alternate Units Suffix")]
    ALTERNATE_UNITS_SUFFIX = -1006519,

    [Description("Bold")]
    TEXT_STYLE_BOLD = -1006311,

    [Description("Centerline Pattern")]
    DIM_STYLE_CENTERLINE_PATTERN = -1006434,

    [Description("Centerline Symbol")]
    DIM_STYLE_CENTERLINE_SYMBOL = -1006430,

    [Description("Centerline Tick Mark")]
    DIM_STYLE_CENTERLINE_TICK_MARK = -1006445,

    [Description("Line Pattern")]
    LINE_PATTERN = -1006305,

    [Description("Color")]
    LINE_COLOR = -1006304,

    [Description("Dimension Line Extension")]
    DIM_LINE_EXTENSION = -1006431,

    [Description("Dimension Line Snap Distance")]
    DIM_STYLE_DIM_LINE_SNAP_DIST = -1006446,

    [Description("Equality Formula")]
    EQUALITY_FORMULA = -1006515,

    [Description("Equality Witness Display")]
    EQUALITY_WITNESS_DISPLAY = -1006517,

    [Description("Flipped Dimension Line Extension")]
    DIM_STYLE_FLIPPED_DIM_LINE_EXTENSION = -1006465,

    [Description("Interior Tick Mark")]
    DIM_STYLE_INTERIOR_TICK_MARK = -1006464,

    [Description("Interior Tick Mark Display")]
    INTERIOR_TICK_DISPLAY = -1006523,

    [Description("Dimension Prefix")]
    DIM_PREFIX = -1006525,

    [Description("Dimension Suffix")]
    DIM_SUFFIX = -1006526,

    [Description("Italic")]
    TEXT_STYLE_ITALIC = -1006312,

    [Description("Leader Tick Mark")]
    DIM_STYLE_LEADER_TICK_MARK = -1006514,

    [Description("Leader Type")]
    DIM_LEADER_TYPE = -1006508,

    [Description("Line Weight")]
    LINE_PEN = -1006303,

    [Description("Read Convention")]
    DIM_STYLE_READ_CONVENTION = -1006448,

    [Description("Show Leader When Text Moves")]
    DIM_LEADER_DISPLAY_CONDITION = -1006510,

    [Description("Suppress Spaces")]
    DIM_STYLE_SUPPRESS_SPACES = -1006516,

    [Description("Text Background")]
    DIM_TEXT_BACKGROUND = -1006429,

    [Description("Text Font")]
    TEXT_FONT = -1006300,

    [Description("Text Offset")]
    TEXT_DIST_TO_LINE = -1006401,

    [Description("Text Size")]
    TEXT_SIZE = -1006301,

    [Description("Tick Mark")]
    DIM_LEADER_ARROWHEAD = -1006323,

    [Description("Tick Mark Line Weight")]
    TICK_MARK_PEN = -1006412,

    [Description("Underline")]
    TEXT_STYLE_UNDERLINE = -1006313,

    [Description("Width Factor")]
    TEXT_WIDTH_SCALE = -1006327,

    [Description("Witness Line Control")]
    DIM_WITNS_LINE_CNTRL = -1006432,

    [Description("Witness Line Extension")]
    WITNS_LINE_EXTENSION = -1006404,

    [Description("Witness Line Gap to Element")]
    WITNS_LINE_GAP_TO_ELT = -1006405,

    [Description("Witness Line Length")]
    DIM_WITNS_LINE_EXTENSION_BELOW = -1006433,

    [Description("Shoulder Length")]
    DIM_LEADER_SHOULDER_LENGTH = -1006509,

    [Description("Text Location")]
    DIM_TEXT_LOCATION_FOR_LEADER = -1006511,

    /// <summary>
    /// This label is shared with DIM_TEXT_LOCATION_FOR_LEADER; only the name or number tells the
    /// two apart.
    /// </summary>
    [Description("Text Location")]
    SPOT_ELEV_TEXT_LOCATION = -1006471,

    [Description("Text Offset from Leader")]
    SPOT_TEXT_FROM_LEADER = -1006462,

    [Description("Text Offset from Symbol")]
    SPOT_ELEV_TEXT_HORIZ_OFFSET = -1006439,

    [Description("Text Orientation")]
    SPOT_ELEV_TEXT_ORIENTATION = -1006453,

    [Description("Elevation Indicator")]
    SPOT_ELEV_IND_ELEVATION = -1006452,

    /// <summary>
    /// "Leader Arrowhead" appears again at LEADER_ARROWHEAD (-1006315), so the label is ambiguous
    /// between spot dimensions and text.
    /// </summary>
    [Description("Leader Arrowhead")]
    SPOT_ELEV_LEADER_ARROWHEAD = -1006442,

    [Description("Leader Arrowhead Line Weight")]
    SPOT_ELEV_TICK_MARK_PEN = -1006443,

    [Description("Leader Line Weight")]
    SPOT_ELEV_LINE_PEN = -1006444,

    [Description("Rotate with Component")]
    SPOT_ELEV_ROTATE_WITH_COMPONENT = -1006470,

    /// <summary>
    /// "Symbol" is used three times, here and for GRID_HEAD_TAG and LEVEL_HEAD_TAG, so reverse
    /// lookup by label cannot be unique.
    /// </summary>
    [Description("Symbol")]
    SPOT_ELEV_SYMBOL = -1006436,

    /// <summary>
    /// "Alternate Units Format" repeats for the angular, linear and spot slope styles, and "Units
    /// Format" does the same. Six members therefore share two labels.
    /// </summary>
    [Description("Alternate Units Format")]
    DIM_STYLE_ANGULAR_UNITS_ALT = -1006460,

    /// <summary>
    /// "Equality Text" is shared with EQUALITY_TEXT_FOR_CONTINUOUS_LINEAR_DIM; the names keep the
    /// angular and linear variants distinct.
    /// </summary>
    [Description("Equality Text")]
    EQUALITY_TEXT_FOR_ANGULAR_DIM = -1006513,

    [Description("Units Format")]
    DIM_STYLE_ANGULAR_UNITS = -1006428,

    [Description("Center Mark Size")]
    CENTER_MARK_SIZE = -1006407,

    [Description("Center Marks")]
    ARC_CENTER_MARK = -1006406,

    /// <summary>
    /// Related symbol entries share no numeric pattern: the diameter and radius texts sit at
    /// -1006999 and -1006997, while radius location is -1006408 and diameter location is -1006998.
    /// </summary>
    [Description("Diameter Symbol Location")]
    DIAMETER_SYMBOL_LOCATION = -1006998,

    [Description("Diameter Symbol Text")]
    DIAMETER_SYMBOL_TEXT = -1006999,

    [Description("Radius Symbol Location")]
    RADIUS_SYMBOL_LOCATION = -1006408,

    [Description("Radius Symbol Text")]
    RADIUS_SYMBOL_TEXT = -1006997,

    [Description("Alternate Units Format")]
    DIM_STYLE_LINEAR_UNITS_ALT = -1006454,

    [Description("Units Format")]
    DIM_STYLE_LINEAR_UNITS = -1006427,

    [Description("Dimension String Type")]
    LINEAR_DIM_TYPE = -1006467,

    [Description("Equality Text")]
    EQUALITY_TEXT_FOR_CONTINUOUS_LINEAR_DIM = -1006512,

    [Description("Ordinate Dimension Settings")]
    ORDINATE_DIM_SETTING = -1006468,

    [Description("Show Opening Height")]
    DIM_STYLE_SHOW_OPENING_HT = -1006435,

    [Description("Witness Line Tick Mark")]
    WITNS_LINE_TICK_MARK = -1006522,

    [Description("Bottom Indicator")]
    SPOT_ELEV_IND_BOTTOM = -1006473,

    [Description("Bottom Indicator as Prefix/Suffix")]
    SPOT_ELEV_IND_TYPE_BOTTOM = -1006475,

    /// <summary>
    /// "Elevation Base" is also the label of LEVEL_RELATIVE_BASE_TYPE (-1007109), so the label
    /// alone does not say whether a spot or a level setting is meant.
    /// </summary>
    [Description("Elevation Base")]
    SPOT_ELEV_BASE = -1006437,

    [Description("Elevation Indicator as Prefix/Suffix")]
    SPOT_ELEV_IND_TYPE_ELEVATION = -1006489,

    [Description("Top Indicator")]
    SPOT_ELEV_IND_TOP = -1006472,

    [Description("Top Indicator as Prefix/Suffix")]
    SPOT_ELEV_IND_TYPE_TOP = -1006474,

    [Description("Bottom Value")]
    SPOT_ELEV_BOT_VALUE = -1006457,

    [Description("Coordinate Base")]
    SPOT_COORDINATE_BASE = -1006461,

    [Description("East / West Indicator")]
    SPOT_ELEV_IND_EW = -1006451,

    [Description("Include Elevation")]
    SPOT_COORDINATE_INCLUDE_ELEVATION = -1006488,

    [Description("Indicator as Prefix / Suffix")]
    SPOT_ELEV_IND_TYPE = -1006458,

    [Description("North / South Indicator")]
    SPOT_ELEV_IND_NS = -1006450,

    [Description("Top Value")]
    SPOT_ELEV_TOP_VALUE = -1006455,

    [Description("Slope Direction")]
    SPOT_SLOPE_SLOPE_DIRECTION = -1006492,

    /// <summary>
    /// The three spot slope unit and leader entries use the -1150xxx range, even though the
    /// surrounding spot members are in -1006xxx.
    /// </summary>
    [Description("Leader Line Length")]
    SPOT_SLOPE_LEADER_LENGTH = -1150152,

    [Description("Units Format")]
    SPOT_DIM_STYLE_SLOPE_UNITS = -1150154,

    [Description("Alternate Units Format")]
    SPOT_DIM_STYLE_SLOPE_UNITS_ALT = -1150143,

    [Description("Background")]
    TEXT_BACKGROUND = -1006314,

    [Description("Show Border")]
    TEXT_BOX_VISIBILITY = -1150213,

    [Description("Leader/Border Offset")]
    LEADER_OFFSET_SHEET = -1006501,

    [Description("Leader Arrowhead")]
    LEADER_ARROWHEAD = -1006315,

    [Description("Tab Size")]
    TEXT_TAB_SIZE = -1006326,

    [Description("Symbol")]
    GRID_HEAD_TAG = -1006700,

    /// <summary>
    /// The grid segment entries form one contiguous run, from center style at -1006704 to end
    /// segment length at -1006711. The grid symbol stands apart at -1006700.
    /// </summary>
    [Description("Center Segment")]
    GRID_CENTER_SEGMENT_STYLE = -1006704,

    [Description("Center Segment Weight")]
    GRID_CENTER_SEGMENT_WEIGHT = -1006705,

    [Description("Center Segment Color")]
    GRID_CENTER_SEGMENT_COLOR = -1006706,

    [Description("Center Segment Pattern")]
    GRID_CENTER_SEGMENT_PATTERN = -1006707,

    [Description("End Segment Weight")]
    GRID_END_SEGMENT_WEIGHT = -1006708,

    [Description("End Segment Color")]
    GRID_END_SEGMENT_COLOR = -1006709,

    [Description("End Segment Pattern")]
    GRID_END_SEGMENT_PATTERN = -1006710,

    [Description("End Segments Length")]
    GRID_END_SEGMENTS_LENGTH = -1006711,

    /// <summary>
    /// Grid bubble End 1 has the higher number (-1008004) and End 2 the lower (-1008005). The datum
    /// pair below reverses this, with End 1 at -1008002 and End 2 at -1008001, so one end's number
    /// cannot be derived from the other's by a fixed rule.
    /// </summary>
    [Description("Plan View Symbols End 1 (Default)")]
    GRID_BUBBLE_END_1 = -1008004,

    [Description("Plan View Symbols End 2 (Default)")]
    GRID_BUBBLE_END_2 = -1008005,

    [Description("Non-Plan View Symbols (Default)")]
    DATUM_BUBBLE_LOCATION_IN_ELEV = -1008003,

    [Description("Elevation Base")]
    LEVEL_RELATIVE_BASE_TYPE = -1007109,

    [Description("Symbol")]
    LEVEL_HEAD_TAG = -1007100,

    [Description("Symbol at End 1 Default")]
    DATUM_BUBBLE_END_1 = -1008002,

    [Description("Symbol at End 2 Default")]
    DATUM_BUBBLE_END_2 = -1008001,

    [Description("Section Head")]
    SECTION_ATTR_HEAD_TAG = -1006600,

    [Description("Section Tail")]
    SECTION_ATTR_TAIL_TAG = -1006608,

    [Description("Broken Section Display Style")]
    SECTION_BROKEN_DISPLAY_STYLE = -1006615,

    [Description("Elevation Mark")]
    ELEV_SYMBOL_ID = -1007610,

    [Description("Callout Head")]
    CALLOUT_ATTR_HEAD_TAG = -1008200,

    [Description("Corner Radius")]
    CALLOUT_CORNER_SHEET_RADIUS = -1008201,

    [Description("View Reference Tag")]
    REFERENCE_VIEWER_ATTR_TAG = -1140756,

    /// <summary>
    /// The multi-reference annotation entries are contiguous from -1007050 to -1007054, in the
    /// order they are declared.
    /// </summary>
    [Description("Reference Category")]
    MULTI_REFERENCE_ANNOTATION_REFERENCE_CATEGORY = -1007050,

    [Description("Tag Family")]
    MULTI_REFERENCE_ANNOTATION_TAG_TYPE = -1007051,

    [Description("Group Matching Tag Heads")]
    MULTI_REFERENCE_ANNOTATION_GROUP_TAG_HEADS = -1007052,

    [Description("Dimension Style")]
    MULTI_REFERENCE_ANNOTATION_DIMENSION_STYLE = -1007053,

    [Description("Show Dimension Text")]
    MULTI_REFERENCE_ANNOTATION_SHOW_DIMENSION_TEXT = -1007054,

    /// <summary>
    /// The viewport title, show-title and extension-line entries run -1005250 to -1005252. Preserve
    /// Title Position breaks the run at -1005211.
    /// </summary>
    [Description("Title")]
    VIEWPORT_ATTR_LABEL_TAG = -1005250,

    [Description("Show Title")]
    VIEWPORT_ATTR_SHOW_LABEL = -1005251,

    [Description("Show Extension Line")]
    VIEWPORT_ATTR_SHOW_EXTENSION_LINE = -1005252,

    [Description("Preserve Title Position")]
    VIEWPORT_ATTR_PRESERVE_TITLE_POSITION = -1005211,

    #endregion
}
