/*
 * Display entry for one enum member. It keeps the enum type, the boxed value and the label, and
 * matches a selection by the value's integer form. Two entries are equal only when type, label and
 * value all agree, and the sort key falls back to the label.
 */
using System;
using static Soap.CustomControls.EditableComboBox;

namespace Soap.GuardianLists.DisplayObject
{
    [Serializable]
    public class EnumBaseDisplayObject : IDisplayObject
    {
        #region Properties

        public Type EnumType { get; set; }

        public object Value { get; set; }

        public string Name { get; set; }

        #endregion

        #region IDisplayObject implementation

        public string DisplayText => Name;

        private string displayTextOrderValue;
        public string DisplayTextOrderValue
        {
            get
            {
                return string.IsNullOrEmpty(displayTextOrderValue)
                    ? DisplayText
                    : displayTextOrderValue;
            }
            set { displayTextOrderValue = value; }
        }
        #endregion

        #region Public Methods

        public static EnumBaseDisplayObject Create(Type enumType, string text, object value) {
            return new EnumBaseDisplayObject { EnumType = enumType, Name = text, Value = value };
        }
        
        /// <summary>
        /// Value must box an int or an int-based enum, because it is unboxed to int. A boxed 3
        /// matches a Value of 3, but a boxed enum member does not, since its boxed type differs
        /// from int.
        /// </summary>
        public bool MatchByValue(object value) { return value != null && value.Equals((int)Value); }

        #endregion

        #region Overrides
        
        public override bool Equals(object obj)
        {
            var eleObj = obj as EnumBaseDisplayObject;
            return eleObj != null && eleObj.EnumType.Equals(EnumType) &&
                   eleObj.Name.Equals(Name) && eleObj.Value.Equals(Value);
        }

        public override int GetHashCode()
        {
            // EnumType, Name and Value must all be non-null for hashing.
            return EnumType.GetHashCode() ^ Name.GetHashCode() ^ Value.GetHashCode();
        }

        #endregion
    }
}
