/*
 * Display entry for a Revit element in an editable combo box. It pairs an ElementId with a shown
 * name, matches a selection by id, and is equal to another entry only when both id and name agree.
 * The sort key falls back to the shown text unless it is set explicitly.
 */
using System;
using Autodesk.Revit.DB;
using static Soap.CustomControls.EditableComboBox;

namespace Soap.GuardianLists.DisplayObject
{
    [Serializable]
    public class ElementBasedDisplayObject : IDisplayObject
    {
        #region Properties

        public ElementId ElementId { get; set; }

        public string Name { get; set; }

        #endregion

        #region IDisplayObjectImplementation

        public string DisplayText => Name;

        private string displayTextOrderValue;
        public string DisplayTextOrderValue
        {
            get
            {
                // A null or empty override counts as unset, so assigning "" restores sorting by
                // name.
                return string.IsNullOrEmpty(displayTextOrderValue)
                    ? DisplayText
                    : displayTextOrderValue;
            }
            set { displayTextOrderValue = value; }
        }
        #endregion

        #region Public Methods

        public static ElementBasedDisplayObject Create(
            ElementId elementId,
            string name,
            string prefix = null)
        {
            // A null prefix adds nothing; for example, Create(id, "Wall", "* ") gives the Name "*
            // Wall".
            return new ElementBasedDisplayObject
            {
                ElementId = elementId,
                Name = (prefix ?? string.Empty) + name
            };
        }

        public static ElementBasedDisplayObject Create(Element element, string prefix = null)
        {
            return Create(element.Id, element.Name, prefix);
        }

        public bool MatchByValue(object value)
        {
            var elementId = value as ElementId;
            // Anything that is not an ElementId, including null, never matches.
            return elementId != null && elementId == ElementId;
        }

        #endregion

        #region Overrides
        
        public override bool Equals(object obj)
        {
            var eleObj = obj as ElementBasedDisplayObject;
            // The other entry's ElementId and Name are dereferenced, so both must be non-null
            // here.
            return eleObj != null && eleObj.ElementId.Equals(ElementId) && eleObj.Name.Equals(Name);
        }

        public override int GetHashCode()
        {
            // A null ElementId hashes as 17, but Name must be non-null.
            return (ElementId == null ? 17 : ElementId.GetHashCode()) ^ Name.GetHashCode();
        }

        #endregion
    }
}
