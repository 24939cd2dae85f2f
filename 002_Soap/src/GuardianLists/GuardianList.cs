/*
 * Holds the display objects for a list control together with a flag that allows free text and a
 * list type. The factory and the merge method both keep the objects sorted by their order value,
 * and text lookups use that list.
 */
using static Soap.CustomControls.EditableComboBox;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.GuardianLists
{
    [Serializable]
    public class GuardianList
    {
        public List<IDisplayObject> DisplayObjects { get; set; }

        public bool AllowCustomInput { get; set; }

        public GuardianListType GuardianListType { get; set; }

        /// <summary>
        /// The constructor is private, so instances are built through Create.
        /// </summary>
        private GuardianList()
        { }

        public static GuardianList Create(List<IDisplayObject> displayObjects, bool allowCustomInput, GuardianListType guardianListType)
        {
            // The objects are sorted by their order value here, so callers may pass them in any
            // order.
            return new GuardianList()
            {
                DisplayObjects = displayObjects.OrderBy(x => x.DisplayTextOrderValue).ToList(),
                AllowCustomInput = allowCustomInput,
                GuardianListType = guardianListType
            };
        }

        internal void AcquireDisplayObjects(GuardianList gl)
        {
            if (DisplayObjects == null)
            {
                DisplayObjects = new List<IDisplayObject>();
            }
            // A null or empty incoming list adds nothing, but the existing objects are still
            // deduplicated and re-sorted below.
            if (gl.DisplayObjects?.Any() == true)
            {
                DisplayObjects.AddRange(gl.DisplayObjects);
            }

            // Distinct relies on the display objects' own equality, so an object counts as a
            // duplicate only when that equality says so.
            DisplayObjects = DisplayObjects.Distinct().OrderBy(x => x.DisplayTextOrderValue).ToList();
        }

        internal IDisplayObject GetMatchingDisplayOptionByText(string userText)
        {
            // The match ignores case under the invariant culture and takes the first hit; it
            // returns null when there is no list or no match.
            return DisplayObjects?.FirstOrDefault(x => string.Equals(x.DisplayText, userText, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
