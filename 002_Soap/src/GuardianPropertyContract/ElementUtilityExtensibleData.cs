/*
 * Wraps an optional viewport-selection setting for an element and reports its dirty state, which
 * is false when no setting is attached.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace Soap.GuardianPropertyContract
{
    public class ElementUtilityExtensibleData
    {
        [JsonIgnore]
        internal bool IsDirty
        {
            get { return ViewportSelectionSetting?.IsDirty ?? false; }
        }
        
        public ViewportSelectionToolExtensibleSetting ViewportSelectionSetting { get; set; }
        
        /// <summary>
        /// A new instance never has a setting yet, so passing true always attaches one from Create.
        /// Passing false returns an empty wrapper whose IsDirty is false.
        /// </summary>
        public static ElementUtilityExtensibleData Create(Autodesk.Revit.DB.Element element, bool forViewportSelectionSetting)
        {
            var elementUtilityExtensibleData = new ElementUtilityExtensibleData();
            if (forViewportSelectionSetting && elementUtilityExtensibleData.ViewportSelectionSetting == null)
                elementUtilityExtensibleData.ViewportSelectionSetting = ViewportSelectionToolExtensibleSetting.Create(element);
            
            return elementUtilityExtensibleData;
        }
    }
}
