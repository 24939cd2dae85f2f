/*
 * Decides whether a leaf-level property item is scanned for usage or for dependents. Subcategory
 * and line-style items also need a parent category id before usage scanning applies.
 */
namespace Soap
{
    using Autodesk.Revit.DB;
    using MelreNix.Model;

    public static class GlobalScanning
    {
        #region Public Methods and Operators

        public static bool IsScannableForUsage(bool isLeafLevelPropertyItem, PropertyType? propertyType, ElementId SubCategoryParentCatId)
        {
            // A null propertyType passes both type checks, so only the leaf flag decides.
            return isLeafLevelPropertyItem
                   && (propertyType != PropertyType.Subcategory || SubCategoryParentCatId != null)
                   && (propertyType != PropertyType.LineStyle || SubCategoryParentCatId != null);
        }

        public static bool IsScannableForDependents(bool isLeafLevelPropertyItem, PropertyType? propertyType, ElementId SubCategoryParentCatId)
        {
            return isLeafLevelPropertyItem;
        }

        #endregion
    }
}
