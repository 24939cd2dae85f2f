/*
 * Wraps an optional Revit element type as an entry for an editable combo box, supplying its
 * display text and its matching and equality rules.
 */
using System;

namespace Soap.CustomControls
{
    public class ViewportTypeInfo : EditableComboBox.IDisplayObject
    {
        public Autodesk.Revit.DB.ElementType ViewportType { get; set; }

        /// <summary>
        /// A wrapper without a type shows as "&lt;None&gt;", so Create(null) yields an empty entry
        /// that can still be listed.
        /// </summary>
        public string Name { get { return ViewportType?.Name ?? "<None>"; } }

        public string DisplayText { get { return Name; } }

        public string DisplayTextOrderValue { get { return this.DisplayText; } }

        internal static ViewportTypeInfo Create(Autodesk.Revit.DB.ElementType x)
        {
            return (x == null ? new ViewportTypeInfo()
                : new ViewportTypeInfo() { ViewportType = x });
        }

        public bool MatchByValue(object value)
        {
            var elementType = value as Autodesk.Revit.DB.ElementType;
            // A value that is not an ElementType, including null, never matches. Otherwise the
            // match is by element Id, not by name.
            return elementType == null ? false : elementType.Id == ViewportType?.Id;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ViewportTypeInfo;
            // Equality goes by display name, so two wrappers holding different types that share a
            // name compare equal.
            return other == null ? false : other.Name.Equals(this.Name);
        }

        public override int GetHashCode()
        {
            if (this.ViewportType != null)
            {
                return this.ViewportType.GetHashCode();
            }
            // Fixed hash for the empty "<None>" entry.
            return 17;
        }
    }
}
