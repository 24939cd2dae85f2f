/*
 * Decides whether a property item takes part in duplicate detection: only leaf-level items that
 * are not shared parameters qualify, and solid fill patterns are left out.
 */
using Autodesk.Revit.DB;
using Soap.Mapping.ClientModel;
using MelreNix.Model;

namespace Soap
{
    public static class GlobalDuplicateDetection
    {
        #region Public Methods
        public static bool IsDuplicateDetectable(bool isLeafLevelPropertyItem, UniversalPropertyInfo upi, ElementId SubCategoryParentCatId)
        {
            if (isLeafLevelPropertyItem && upi.PropertyType != PropertyType.SharedParameter)
            {
                // Subcategories and line styles with no parent category id are skipped as well.
                if ((upi.PropertyType == PropertyType.Subcategory || upi.PropertyType == PropertyType.LineStyle) && SubCategoryParentCatId == null) return false;
                else if (upi.PropertyType == PropertyType.FillPattern && upi.FillPatternIsSolid) return false;
                return true;
            }
            return false;
        }
        #endregion
    }
}
