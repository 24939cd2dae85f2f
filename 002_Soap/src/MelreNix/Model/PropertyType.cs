namespace MelreNix.Model
{
    /// <summary>
    /// Kind of a cloud property. The numbers are the ones stored in PropertyIdentifier.PropertyType
    /// and the mapset tabs: 100 to 109, line style 1000.
    /// </summary>
    public enum PropertyType
    {
        ExternalFamily = 100,
        SystemFamily = 101,
        SharedParameter = 102,
        Material = 103,
        FillPattern = 104,
        LinePattern = 105,
        Subcategory = 106,
        ViewTemplate = 107,
        ViewFilter = 108,
        LoadClassification = 109,
        ProjectParameter = 110,
        SystemFamilyType = SystemFamily,
        Parameter = 112,
        TextNote = 113,
        Formula = 114,
        Finish = 115,
        Family = 116,
        LineStyle_Audit = 117,
        PatternField = 118,
        PatternFieldUnitlessMeasure = 119,
        TemplateParameter = 120,
        LineStyle = 1000,
        PT_SHARED = SharedParameter,
        PT_LINESTYLE = LineStyle
    }
}
