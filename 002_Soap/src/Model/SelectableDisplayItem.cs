/*
 * A bindable list entry with a selection flag, display text and an arbitrary value, where each
 * setter does nothing when the new value equals the stored one.
 */
using Soap.MVVM;
using System;
using System.Xml.Serialization;

namespace Soap.Model
{
    public class SelectableDisplayItem : NotifyPropertyBase
    {
        private bool _isSelected;
        private string _displayText;
        private object _value;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                SetProperty(ref _isSelected, value);
            }
        }

        public string DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                // string.Equals compares ordinally and treats two nulls as equal, so setting null
                // over null raises nothing.
                if (string.Equals(_displayText, value))
                {
                    return;
                }
                SetProperty(ref _displayText, value);
            }
        }

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (Equals(_value, value))
                {
                    return;
                }
                // Value bypasses SetProperty: the field is stored directly, and
                // RefreshAllProperties is called instead of a single-property notification.
                _value = value;
                this.RefreshAllProperties();
            }
        }
    }
}
