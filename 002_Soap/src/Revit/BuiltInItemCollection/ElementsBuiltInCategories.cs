using Autodesk.Revit.DB;

namespace Soap.Revit.BuiltInItemCollection
{
    /// <summary>
    /// The category ids the conditions single out, under the names they use. PlanView and
    /// CalloutView are the categories a view rule is read as when the selected element is a plan
    /// or a callout view.
    /// </summary>
    public enum ElementsBuiltInCategories : long
    {
        LinesCategory = BuiltInCategory.OST_Lines,
        ModelLinesCategory = BuiltInCategory.OST_SketchLines,
        ModelLinesCategory_DifferentLabel = BuiltInCategory.OST_SketchLines,
        ViewsCategory = BuiltInCategory.OST_Views,
        PlanView = BuiltInCategory.OST_Views,
        CalloutView = BuiltInCategory.OST_Callouts,
        TextNoteCategory = BuiltInCategory.OST_TextNotes,
        DimensionCategory = BuiltInCategory.OST_Dimensions,
        GridsCategory = BuiltInCategory.OST_Grids,
        RectangularGridCategory = BuiltInCategory.OST_GridChains,
        RadialGridCategory = BuiltInCategory.OST_GridChains,
    }
}
