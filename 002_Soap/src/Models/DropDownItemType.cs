/*
 * Drop-down list kinds, numbered implicitly from None at 0. Inserting a member mid-list shifts
 * every later value, so append new kinds at the end if values are stored.
 */
namespace Soap.Models;

public enum DropDownItemType
{
    None,
    ArrowStyle,
    LeaderType,
    ShowLeaderWhenTextMoves,
    CenterlineSymbolType,
    ReadConventionType,
    WitnessLineControl,
    InteriorTickMarkDisplay,
    TextBackground,
    AlternateUnits,
    TextLocation,
    EqualityWitnessDisplay,
    Fonts,
    SymbolLocation,
    DimensionString,
    ElevationBase,
    TextOrientation,
    SpotTextLocation,
    PrefixSuffix,
    CoordinateBase,
    TopBottomValue,
    SlopDirection,
    CenterSegment,
    NonPlanViewSymbol,
    LevelElevationBase,
    ExportTypeToIfcOption,
    BrokenSectionDisplayStyle,
    ViewportShowTitleOption
}
