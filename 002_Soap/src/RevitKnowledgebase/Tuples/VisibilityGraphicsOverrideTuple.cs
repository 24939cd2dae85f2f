/*
 * Holds one view's override settings together with the view and document they came from. Each
 * Replace method compares one line or fill pattern id with a source id. On a match it sets the
 * destination id on the held settings and calls the subclass's SetGraphicsOverride, which pushes
 * the whole settings object back to the view for its element, category or filter. GetView supplies
 * that view and reloads it by ViewId when the cached object is missing or invalid.
 */
using Autodesk.Revit.DB;

namespace Soap.RevitKnowledgebase.Tuples
{
    public abstract class VisibilityGraphicsOverrideTuple
    {
        /// <summary>
        /// Kept so GetView can fetch the view again from Document when the cached View object
        /// cannot be used.
        /// </summary>
        public ElementId ViewId { get; set; }

        private Document Document { get; set; }
        private View View { get; set; }

        /// <summary>
        /// The Replace methods change this object in place, so it builds up every earlier
        /// replacement before it is reapplied.
        /// </summary>
        protected OverrideGraphicSettings OverrideGraphicSettings { get; set; }

        /// <summary>
        /// Writes the current settings to the view. Revit accepts view override changes only inside
        /// an open transaction on the document.
        /// </summary>
        protected abstract void SetGraphicsOverride();
        /// <summary>
        /// Returns the element, category or filter id that the subclass stores.
        /// </summary>
        public abstract ElementId GetElementOrCategoryId();

        public VisibilityGraphicsOverrideTuple(Document Document, View View, ElementId ViewId, OverrideGraphicSettings OverrideGraphicSettings)
        {
            this.Document = Document;
            this.View = View;
            this.ViewId = ViewId;
            this.OverrideGraphicSettings = OverrideGraphicSettings;
        }

        public ElementId GetProjectionLinePatternId() { return OverrideGraphicSettings.ProjectionLinePatternId; }
        /// <summary>
        /// Example: the projection pattern id is 5, sourceId is 5 and destId is 9. The settings
        /// become 9, are reapplied to the view, and the method returns true. If sourceId were 7,
        /// nothing would change and it would return false.
        /// </summary>
        public bool ReplaceMatchingProjectionLinePattern(ElementId sourceId, ElementId destId)
        {
            if (GetProjectionLinePatternId() == sourceId)
            {
                OverrideGraphicSettings.SetProjectionLinePatternId(destId);
                SetGraphicsOverride();
                return true;
            }
            return false;
        }
        public ElementId GetCutLinePatternId() { return OverrideGraphicSettings.CutLinePatternId; }
        /// <summary>
        /// Uses the same compare, set and reapply steps as the projection version, applied to the
        /// cut line pattern.
        /// </summary>
        public bool ReplaceMatchingCutLinePattern(ElementId sourceId, ElementId destId)
        {
            if (GetCutLinePatternId() == sourceId)
            {
                OverrideGraphicSettings.SetCutLinePatternId(destId);
                SetGraphicsOverride();
                return true;
            }
            return false;
        }
        public ElementId GetSurfaceBackgroundFillPatternId() { return OverrideGraphicSettings.SurfaceBackgroundPatternId; }
        /// <summary>
        /// Uses the same steps, applied to the surface background fill pattern.
        /// </summary>
        public bool ReplaceMatchingSurfaceBackgroundFillPatternId(ElementId sourceId, ElementId destId)
        {
            if (GetSurfaceBackgroundFillPatternId() == sourceId)
            {
                OverrideGraphicSettings.SetSurfaceBackgroundPatternId(destId);
                SetGraphicsOverride();
                return true;
            }
            return false;
        }
        public ElementId GetSurfaceForegroundFillPatternId() { return OverrideGraphicSettings.SurfaceForegroundPatternId; }
        /// <summary>
        /// Uses the same steps, applied to the surface foreground fill pattern.
        /// </summary>
        public bool ReplaceMatchingSurfaceForegroundFillPatternId(ElementId sourceId, ElementId destId)
        {
            if (GetSurfaceForegroundFillPatternId() == sourceId)
            {
                OverrideGraphicSettings.SetSurfaceForegroundPatternId(destId);
                SetGraphicsOverride();
                return true;
            }
            return false;
        }
        public ElementId GetCutBackgroundFillPatternId() { return OverrideGraphicSettings.CutBackgroundPatternId; }
        /// <summary>
        /// Uses the same steps, applied to the cut background fill pattern.
        /// </summary>
        public bool ReplaceMatchingCutBackgroundFillPatternId(ElementId sourceId, ElementId destId)
        {
            if (GetCutBackgroundFillPatternId() == sourceId)
            {
                OverrideGraphicSettings.SetCutBackgroundPatternId(destId);
                SetGraphicsOverride();
                return true;
            }
            return false;
        }
        public ElementId GetCutForegroundFillPatternId() { return OverrideGraphicSettings.CutForegroundPatternId; }
        /// <summary>
        /// Uses the same steps, applied to the cut foreground fill pattern.
        /// </summary>
        public bool ReplaceMatchingCutForegroundFillPatternId(ElementId sourceId, ElementId destId)
        {
            if (GetCutForegroundFillPatternId() == sourceId)
            {
                OverrideGraphicSettings.SetCutForegroundPatternId(destId);
                SetGraphicsOverride();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns the cached view while it is still a valid Revit object. Otherwise it looks the
        /// view up by ViewId and caches it again. The `as View` cast yields null if the id does not
        /// name a view.
        /// </summary>
        protected View GetView()
        {
            if (View == null || !View.IsValidObject)
                View = Document.GetElement(ViewId) as View;
            return View;
        }
    }
}
