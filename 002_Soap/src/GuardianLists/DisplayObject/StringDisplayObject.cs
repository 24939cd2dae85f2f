/*
 * Display entry that is just a string. The name is the shown text, the sort key and the match
 * value, and two entries are equal when their names are equal, including when both are null.
 */
using System;
using static Soap.CustomControls.EditableComboBox;

namespace Soap.GuardianLists.DisplayObject
{
    [Serializable]
    public class StringDisplayObject : IDisplayObject
    {
        #region Properties

        public string DisplayText => Name;

        public string DisplayTextOrderValue => DisplayText;

        public string Name { get; set; }

        #endregion

        #region Public Methods

        public static StringDisplayObject Create(string text) { return new StringDisplayObject { Name = text }; }

        public override bool Equals(object obj)
        {
            var eleObj = obj as StringDisplayObject;
            return eleObj != null && string.Equals(Name, eleObj.Name);
        }

        /// <summary>
        /// object.Equals matches only a string with the same characters, and null matches an entry
        /// whose Name is null.
        /// </summary>
        public bool MatchByValue(object value) { return object.Equals(value, Name); }

        #endregion

        #region Overrides

        public override int GetHashCode() { return Name == null ? 11 : Name.GetHashCode(); }

        #endregion
    }
}
