/*
 * Generic display entry that pairs a key of type T with a label. It matches a selection by T's own
 * Equals and uses the label as both shown text and sort key. Unlike the int and long variants, it
 * keeps the default reference equality.
 */
using System;
using System.Collections.Generic;
using static Soap.CustomControls.EditableComboBox;

namespace Soap.GuardianLists.DisplayObject
{
    [Serializable]
    public class KeyValueBasedDisplayObject<T> : IDisplayObject
    {
        #region Properties

        public KeyValuePair<T, string> KeyValuePair { get; set; }

        public T Value => KeyValuePair.Key;

        #endregion

        #region IDisplayObject implementation

        public string DisplayText => KeyValuePair.Value;

        public string DisplayTextOrderValue => DisplayText;

        #endregion

        #region Public Methods

        public static KeyValueBasedDisplayObject<T> Create(KeyValuePair<T, string> keyValuePair)
        {
            return new KeyValueBasedDisplayObject<T> { KeyValuePair = keyValuePair };
        }

        public bool MatchByValue(object value)
        {
            // Null never matches, because the type test fails on null.
            if (value is T)
            {
                T i = (T)value;
                return i.Equals(Value);
            }
            return false;
        }

        #endregion
    }
}
