/*
 * Gathers a Revit document with its unit settings and display unit system. When the document is
 * null, it falls back to imperial units and an imperial display unit, so the unit properties are
 * still set.
 */
using Autodesk.Revit.DB;

namespace Soap.NestedCondition
{
    public class DesignTimeContext
    {
        public Autodesk.Revit.DB.Document Document { get; set; }
        public Autodesk.Revit.DB.Units RevitUnit { get; set; }
        public Autodesk.Revit.DB.DisplayUnit RevitDisplayUnit { get; set; }
        public string ForgeTypeId { get; set; }

        public static DesignTimeContext PrepateFor_ParameterCondition(Autodesk.Revit.DB.Document document)
        {
            DesignTimeContext designTimeContext = new DesignTimeContext();

            if (document != null)
            {
                designTimeContext.Document = document;
                designTimeContext.RevitUnit = document.GetUnits();
                designTimeContext.RevitDisplayUnit = document.DisplayUnitSystem;
            }
            else
            {
                // ForgeTypeId is left unset on both paths.
                designTimeContext.Document = null;
                designTimeContext.RevitUnit = new Autodesk.Revit.DB.Units(UnitSystem.Imperial);
                designTimeContext.RevitDisplayUnit = DisplayUnit.IMPERIAL;
            }
            return designTimeContext;
        }
    }//eoc
}
