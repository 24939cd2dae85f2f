/*
 * Compares two view templates by their category overrides. The result is false on the first
 * visibility or override difference and null when everything checked matches, so AreEqual never
 * returns true. Subcategories come from vt1's document through ElementStore. For each one that is
 * visible in both views, the override settings are compared field by field, and colors are
 * compared by validity and RGB.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Utils;
using System;

namespace Soap.DuplicateInterceptor
{
    public class ViewTemplateComparer
    {
        /// <summary>
        /// Returns true if the engine can confidently compare view templates and determing they are the same
        /// Returns false if the engine determing no match with certainty
        /// Returns null if the engine is unable to match
        /// </summary>
        public static bool? AreEqual(View vt1, View vt2)
        {
            // Matching overrides only mean no difference was found, so the result stays null
            // rather than true.
            if (!CompareCategoryOverrides(vt1, vt2))
                return false;

            return null;
        }

        private static bool CompareCategoryOverrides(View vt1, View vt2)
        {
            // A null template on either side counts as a mismatch, not as equality.
            if (vt1 == null || vt2 == null)
                return false;

            var cats = ElementStore.GetAllSubcategories(vt1.Document);
            foreach (var cat in cats)
            {
                // get visibility of category
                var v1 = cat.get_Visible(vt1);
                var v2 = cat.get_Visible(vt2);
                // A category that is hidden in both views is skipped, so its overrides never
                // affect the result.
                if (v1 != v2)
                    return false;
                if (!v1)
                    continue;

                OverrideGraphicSettings cs1 = null;
                OverrideGraphicSettings cs2 = null;
                try
                {
                    cs1 = vt1?.GetCategoryOverrides(cat.Id);
                    cs2 = vt2?.GetCategoryOverrides(cat.Id);
                }
                catch { }
                // Exceptions from GetCategoryOverrides leave the value null. When neither override
                // can be read, the templates are reported as different. When only one is null,
                // CompareOverrideGraphicSettings returns false.
                if (cs1 == null && cs2 == null)
                    return false;
                var same = CompareOverrideGraphicSettings(cs1, cs2);
                if (!same)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false on the first differing setting, checking cut, then general, projection,
        /// surface and transparency values. Pattern and line-pattern ids are compared with !=.
        /// </summary>
        private static bool CompareOverrideGraphicSettings(OverrideGraphicSettings o1, OverrideGraphicSettings o2)
        {
            if (o1 == null || o2 == null)
                return false;
            bool same;
            if (o1.IsValidObject != o2.IsValidObject)
                return false;
            if (o1.IsCutBackgroundPatternVisible != o2.IsCutBackgroundPatternVisible)
                return false;
            same = CompareColor(o1.CutBackgroundPatternColor, o2.CutBackgroundPatternColor);
            if (!same)
                return false;
            if (o1.CutBackgroundPatternId != o2.CutBackgroundPatternId)
                return false;
            if (o1.IsCutForegroundPatternVisible != o2.IsCutForegroundPatternVisible)
                return false;
            same = CompareColor(o1.CutForegroundPatternColor, o2.CutForegroundPatternColor);
            if (!same)
                return false;

            if (o1.CutForegroundPatternId != o2.CutForegroundPatternId)
                return false;
            same = CompareColor(o1.CutLineColor, o2.CutLineColor);
            if (!same)
                return false;

            if (o1.CutLinePatternId != o2.CutLinePatternId)
                return false;
            if (o1.CutLineWeight != o2.CutLineWeight)
                return false;

            if (o1.DetailLevel != o2.DetailLevel)
                return false;
            if (o1.Halftone != o2.Halftone)
                return false;

            same = CompareColor(o1.ProjectionLineColor, o2.ProjectionLineColor);
            if (!same)
                return false;
            if (o1.ProjectionLinePatternId != o2.ProjectionLinePatternId)
                return false;

            if (o1.ProjectionLineWeight != o2.ProjectionLineWeight)
                return false;
            if (o1.IsSurfaceBackgroundPatternVisible != o2.IsSurfaceBackgroundPatternVisible)
                return false;
            same = CompareColor(o1.SurfaceBackgroundPatternColor, o2.SurfaceBackgroundPatternColor);
            if (!same)
                return false;
            if (o1.SurfaceBackgroundPatternId != o2.SurfaceBackgroundPatternId)
                return false;

            if (o1.IsSurfaceForegroundPatternVisible != o2.IsSurfaceForegroundPatternVisible)
                return false;
            same = CompareColor(o1.SurfaceForegroundPatternColor, o2.SurfaceForegroundPatternColor);
            if (!same)
                return false;
            if (o1.SurfaceForegroundPatternId != o2.SurfaceForegroundPatternId)
                return false;
            if (o1.Transparency != o2.Transparency)
                return false;

            return true;
        }
        /// <summary>
        /// Two invalid colors count as equal whatever their channels hold, while one valid and one
        /// invalid color are unequal. Two valid colors must match in red, green and blue; for
        /// example, (255,0,0) against (255,0,1) is false.
        /// </summary>
        private static bool CompareColor(Color c1, Color c2)
        {
            if (c1.IsValid != c2.IsValid)
                return false;
            if (!c1.IsValid || !c2.IsValid)
                return true;
            if (c1.Red != c2.Red || c1.Green != c2.Green || c1.Blue != c2.Blue)
                return false;
            return true;
        }

        private static bool CompareAsObjects(object object1, object object2)
        {
            var customEqualityComparer = new CustomEqualityComparer();
            customEqualityComparer.Init();
            return customEqualityComparer.Equals(object1, object2);
        }
    }
}
