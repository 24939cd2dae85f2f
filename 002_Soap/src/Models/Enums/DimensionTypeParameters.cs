namespace Soap.Models.Enums
{
    /// <summary>
    /// Ids of the parameters of the dimension and spot types whose use depends on another
    /// parameter's choice; they are the built-in parameter ids the parameter factory gives them.
    /// A parameter this version's factory does not list gets an id no parameter has, so it never
    /// matches.
    /// </summary>
    public enum LinearDimensionTypeParameter : long
    {
        WitnessLineLength = (long)GuardianBuiltInParameter.DIM_WITNS_LINE_EXTENSION_BELOW,
        WitnessLineGaptoElement = (long)GuardianBuiltInParameter.WITNS_LINE_GAP_TO_ELT,
        InteriorTickMark = (long)GuardianBuiltInParameter.DIM_STYLE_INTERIOR_TICK_MARK,
        FlippedDimensionLineExtension = (long)GuardianBuiltInParameter.DIM_STYLE_FLIPPED_DIM_LINE_EXTENSION,
        ShowOpeningHeight = (long)GuardianBuiltInParameter.DIM_STYLE_SHOW_OPENING_HT,
        InteriorTickMarkDisplay = (long)GuardianBuiltInParameter.INTERIOR_TICK_DISPLAY,
        OrdinateDimensionSettings = (long)GuardianBuiltInParameter.ORDINATE_DIM_SETTING,
    }

    public enum RadialDimensionTypeParameter : long
    {
        RadialOrientationPoint = long.MinValue,
    }

    public enum SpotParameter : long
    {
        SpotSymbol = (long)GuardianBuiltInParameter.SPOT_ELEV_SYMBOL,
        PrefixFromFamily = long.MinValue,
        SuffixFromFamily = long.MinValue + 1,
    }
}
