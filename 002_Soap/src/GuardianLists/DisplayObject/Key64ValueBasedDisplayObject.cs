/*
 * Display entry backed by a long key and a text label. Matching accepts only a boxed long, and two
 * entries are equal only when both key and label agree. The label serves as both the shown text
 * and the sort key.
 */
using System;
using System.Collections.Generic;
using static Soap.CustomControls.EditableComboBox;

namespace Soap.GuardianLists.DisplayObject
{
    [Serializable]
    public class Key64ValueBasedDisplayObject : IDisplayObject
    {
        #region Properties

        public KeyValuePair<long, string> KeyValuePair { get; set; }

        public long Value => KeyValuePair.Key;

        #endregion

        #region IDisplayObject implementation

        public string DisplayText => KeyValuePair.Value;

        public string DisplayTextOrderValue => DisplayText;

        #endregion

        #region Public Methods

        public static Key64ValueBasedDisplayObject Create(KeyValuePair<long, string> keyValuePair)
        {
            return new Key64ValueBasedDisplayObject { KeyValuePair = keyValuePair };
        }

        public bool MatchByValue(object value)
        {
            // The type test requires long exactly: 5L matches Value 5, but a boxed int 5 does not.
            if (value is long)
            {
                long i = (long)value;
                return i == Value;
            }
            return false;
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            var eleObj = obj as Key64ValueBasedDisplayObject;
            if (eleObj != null) return eleObj.Value.Equals(Value) && eleObj.DisplayText.Equals(DisplayText);
            return false;
        }

        public override int GetHashCode()
        {
            // A null label hashes as 17, so the key alone decides the hash.
            int displayTextHashCode = DisplayText == null ? 17 : DisplayText.GetHashCode();
            return Value.GetHashCode() ^ displayTextHashCode;
        }

        #endregion
    }
}
